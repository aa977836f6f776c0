// The Android resource ids the code names (in place of the R class aapt generates from res/).
namespace DALVEREX.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int EntryBorder_Silver = 0x7f070001;
        }

        public partial class Layout
        {
            public const int Toolbar = 0x7f0b0001;
        }
    }
}
