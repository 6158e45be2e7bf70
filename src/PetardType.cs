/// <summary>
/// Firework kinds; Scene gives prefab i the kind i % 3.
/// </summary>
public enum PetardType
{
    Firework,
    FireworkOff,
    Petard
}
