// Written by hand: no Android build runs here to generate it from Resources/.
namespace ObviTec.Droid
{
    public partial class Resource
    {
        public partial class String
        {
            public const int key_xamarin_insights = 0x7f0a0000;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f0b0000;
        }
    }
}
