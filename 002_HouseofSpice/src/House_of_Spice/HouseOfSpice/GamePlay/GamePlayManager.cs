/*
 * Declares the GamePlayMode (single, coop) and MovingCamType (smooth, linear) enums.
 */
namespace House_of_Spice.GamePlay
{
    public enum GamePlayMode : short
    {
        single = 1,
        coop = 2,
    }
    public enum MovingCamType : short
    {
        smooth = 1,
        linear = 2,
    }
}// end namespace
