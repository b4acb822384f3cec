/*
 * Names three scroll-wheel modes; Normal comes first and is the default value 0.
 */
namespace PeldeRel.Enums {
    public enum ScrollViewerWheelMode
    {
        Normal,
        OnlyVisible,
        Auto,
    }

}
