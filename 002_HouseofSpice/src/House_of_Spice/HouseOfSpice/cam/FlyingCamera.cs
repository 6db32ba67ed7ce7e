/*
 * Declares the CameraMode enum with the members FreeFly and Fixing.
 */
namespace House_of_Spice.cam
{
    public enum CameraMode
    {
        FreeFly,
        Fixing,
    }
}// end namespace
