/*
 * Seven actor positions numbered 1 to 7, so the default value 0 has no name.
 */
namespace SelbeRix
{
    public enum ActorPos
    {
        eAP_1 = 1,
        eAP_2 = 2,
        eAP_3 = 3,
        eAP_4 = 4,
        eAP_5 = 5,
        eAP_6 = 6,
        eAP_7 = 7,
    }
}
