/*
 * Restarts the ParticleSystem on this GameObject in a loop when resetTime is above zero. Start
 * sets the cycle length once. Each frame, Update stops emission partway through the cycle and
 * plays the system again at the end. With resetTime at zero or below, it only records in startPlay
 * whether the system is playing.
 */
using UnityEngine;
			
			public class LevelResetter : MonoBehaviour {
				
				public float resetTime;
				
				private float endTime;
				private float timer;
				private bool startPlay;
				
				void Start () {
                    // With resetTime at zero or below, endTime stays 0 and Update takes the other
                    // branch.
                    if (resetTime > 0)
                    {
                        // Example: resetTime 2, lifetime 1.5 and duration 5 give endTime 8.
                        // Emission stops once timer reaches 3, and at 8 it plays again and timer returns to 0.
                        endTime = resetTime * GetComponent<ParticleSystem>().startLifetime + GetComponent<ParticleSystem>().duration;
                    }
				}
				
				void Update () {
                    if (resetTime > 0)
                    {
                        timer += Time.deltaTime;
                        // The stop point, endTime minus duration, equals resetTime times
                        // startLifetime.
                        if (timer >= endTime - GetComponent<ParticleSystem>().duration && GetComponent<ParticleSystem>().isPlaying)
                        {
                            GetComponent<ParticleSystem>().Stop();
                        }
                        if (timer >= endTime)
                        {
                            GetComponent<ParticleSystem>().Play();
                            // Setting timer to 0 drops any time past endTime from this frame.
                            timer = 0;
                        }
        
        
					}else {
                    if (GetComponent<ParticleSystem>().isPlaying)
                    {
                        // startPlay goes true while the system plays and false once it has
                        // stopped.
                        if (!startPlay)
                        {
                            startPlay = true;
                        }
                    }else {
                        if (startPlay)
                        { 
                            startPlay = false;
                        }

                    }
        
		}
	}
		}
