/*
 * Names the two trigger sources that MyCameraInfo.TrigerModel can hold.
 */
namespace Common
{
    public enum MyTriger
    {
        Software,
        Hardware
    }
}
