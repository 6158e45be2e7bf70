// The type of Fuse3D.fuseWorkTime, which nothing reads.
public enum FuseWorkType
{
}
