// Stand-in for the PrimitivePlus asset: the shape types. The fruit range, Fruit_Apple_G .. Fruit_Watermelon, is
// contiguous and in the order of BlockObject.SetData's switch.
namespace PrimitivePlus
{
    public enum PrimitivePlusType
    {
        Cube,
        Plane,
        Fruit_Apple_G,
        Fruit_Apple_R,
        Fruit_Banana,
        Fruit_Coconut,
        Fruit_HoneydewMelon,
        Fruit_Kiwi,
        Fruit_Lemon,
        Fruit_Lime,
        Fruit_Orange,
        Fruit_Pear,
        Fruit_Pepper_G,
        Fruit_Pepper_Pointed,
        Fruit_Pepper_R,
        Fruit_Pepper_Y,
        Fruit_Pineapple,
        Fruit_Plum,
        Fruit_Pomegranate,
        Fruit_Strawberry,
        Fruit_Tomato,
        Fruit_Watermelon
    }
}
