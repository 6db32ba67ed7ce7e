/*
 * Declares WeaponInHand, with the left hand as 1 and the right hand as 2.
 */
namespace House_of_Spice.GamePlay.Weapon
{
    public enum WeaponInHand : short
    {
        left = 1,
        right = 2,
    }
}// end namespace
