using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace QuateLix.Properties
{
    /// <summary>
    /// The images of the Windows Forms screens, read from the PNG files of Resources\ embedded in the
    /// assembly (names compared ignoring case).
    /// </summary>
    internal static class Resources
    {
        private static Stream Open(string file)
        {
            Assembly assembly = typeof(Resources).Assembly;
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (name.Equals("QuateLix.Resources." + file, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly.GetManifestResourceStream(name);
                }
            }
            return null;
        }

        private static Bitmap Image(string name)
        {
            // GDI+ reads the image from the stream for as long as the bitmap lives, so it stays open.
            return new Bitmap(Open(name + ".png"));
        }

        internal static Icon SW_Application_Icon
        {
            get
            {
                using (Stream stream = Open("SW_Application_Icon.ico"))
                {
                    return new Icon(stream);
                }
            }
        }

        internal static Bitmap AppBackground
        {
            get { return Image("AppBackground"); }
        }

        internal static Bitmap AreaScrollArrow_Left_Normal
        {
            get { return Image("AreaScrollArrow_Left_Normal"); }
        }

        internal static Bitmap AreaScrollArrow_Left_Pressed
        {
            get { return Image("AreaScrollArrow_Left_Pressed"); }
        }

        internal static Bitmap AreaScrollArrow_Left_Rollover
        {
            get { return Image("AreaScrollArrow_Left_Rollover"); }
        }

        internal static Bitmap AreaScrollArrow_Right_Normal
        {
            get { return Image("AreaScrollArrow_Right_Normal"); }
        }

        internal static Bitmap AreaScrollArrow_Right_Pressed
        {
            get { return Image("AreaScrollArrow_Right_Pressed"); }
        }

        internal static Bitmap AreaScrollArrow_Right_Rollover
        {
            get { return Image("AreaScrollArrow_Right_Rollover"); }
        }

        internal static Bitmap Background_graphic_1024x738
        {
            get { return Image("Background_graphic_1024x738"); }
        }

        internal static Bitmap Background_graphic_629x738
        {
            get { return Image("Background_graphic_629x738"); }
        }

        internal static Bitmap Background_graphic_de_focused_1024x738
        {
            get { return Image("Background_graphic_de_focused_1024x738"); }
        }

        internal static Bitmap Background_graphic_defocused_629x738
        {
            get { return Image("Background_graphic_defocused_629x738"); }
        }

        internal static Bitmap Checkmark
        {
            get { return Image("Checkmark"); }
        }

        internal static Bitmap Close_Normal
        {
            get { return Image("Close_Normal"); }
        }

        internal static Bitmap Close_Pressed
        {
            get { return Image("Close_Pressed"); }
        }

        internal static Bitmap Close_Rollover
        {
            get { return Image("Close_Rollover"); }
        }

        internal static Bitmap DisclosureTriangle_down_11
        {
            get { return Image("DisclosureTriangle_down_11"); }
        }

        internal static Bitmap DisclosureTriangle_right_11
        {
            get { return Image("DisclosureTriangle_right_11"); }
        }

        internal static Bitmap Minimize_normal
        {
            get { return Image("Minimize_normal"); }
        }

        internal static Bitmap RadioButton_checked_16
        {
            get { return Image("RadioButton_checked_16"); }
        }

        internal static Bitmap RadioButton_unchecked_16
        {
            get { return Image("RadioButton_unchecked_16"); }
        }

        internal static Bitmap SP_Book_Best
        {
            get { return Image("SP_Book_Best"); }
        }

        internal static Bitmap SP_Book_Best_Locked1
        {
            get { return Image("SP_Book_Best_Locked1"); }
        }

        internal static Bitmap SP_Book_Best_Locked1_Revs
        {
            get { return Image("SP_Book_Best_Locked1_Revs"); }
        }

        internal static Bitmap SP_Book_Best_Revs
        {
            get { return Image("SP_Book_Best_Revs"); }
        }

        internal static Bitmap SP_Book_Better
        {
            get { return Image("SP_Book_Better"); }
        }

        internal static Bitmap SP_Book_Better_Locked1
        {
            get { return Image("SP_Book_Better_Locked1"); }
        }

        internal static Bitmap SP_Book_Better_Locked1_revs
        {
            get { return Image("SP_Book_Better_Locked1_revs"); }
        }

        internal static Bitmap SP_Book_Better_Revs
        {
            get { return Image("SP_Book_Better_Revs"); }
        }

        internal static Bitmap SP_Passport_Best
        {
            get { return Image("SP_Passport_Best"); }
        }

        internal static Bitmap SP_Passport_Best_Locked1
        {
            get { return Image("SP_Passport_Best_Locked1"); }
        }

        internal static Bitmap SP_Passport_Best_Locked1_Revs
        {
            get { return Image("SP_Passport_Best_Locked1_Revs"); }
        }

        internal static Bitmap SP_Passport_Best_Revs
        {
            get { return Image("SP_Passport_Best_Revs"); }
        }

        internal static Bitmap SP_Passport_Better
        {
            get { return Image("SP_Passport_Better"); }
        }

        internal static Bitmap SP_Passport_Better_Locked1_Revs
        {
            get { return Image("SP_Passport_Better_Locked1_Revs"); }
        }

        internal static Bitmap SP_Passport_Better_Revs
        {
            get { return Image("SP_Passport_Better_Revs"); }
        }

        internal static Bitmap SP_Passport_Good
        {
            get { return Image("SP_Passport_Good"); }
        }

        internal static Bitmap SP_Passport_better_locked1
        {
            get { return Image("SP_Passport_better_locked1"); }
        }

        internal static Bitmap SP_book_good
        {
            get { return Image("SP_book_good"); }
        }

        internal static Bitmap SP_book_good_locked1
        {
            get { return Image("SP_book_good_locked1"); }
        }

        internal static Bitmap Welcome_graphic
        {
            get { return Image("Welcome_graphic"); }
        }

        internal static Bitmap Welcome_graphic_MyBook
        {
            get { return Image("Welcome_graphic_MyBook"); }
        }

        internal static Bitmap Welcome_graphic_MyPassport
        {
            get { return Image("Welcome_graphic_MyPassport"); }
        }

        internal static Bitmap checkbox_normal_checked
        {
            get { return Image("checkbox_normal_checked"); }
        }

        internal static Bitmap checkbox_normal_unchecked
        {
            get { return Image("checkbox_normal_unchecked"); }
        }

        internal static Bitmap checkbox_pressed_checked
        {
            get { return Image("checkbox_pressed_checked"); }
        }

        internal static Bitmap checkbox_pressed_unchecked
        {
            get { return Image("checkbox_pressed_unchecked"); }
        }

        internal static Bitmap checkbox_rollover_checked
        {
            get { return Image("checkbox_rollover_checked"); }
        }

        internal static Bitmap checkbox_rollover_unchecked
        {
            get { return Image("checkbox_rollover_unchecked"); }
        }

        internal static Bitmap disclosure_triangle_down
        {
            get { return Image("disclosure_triangle_down"); }
        }

        internal static Bitmap disclosure_triangle_right
        {
            get { return Image("disclosure_triangle_right"); }
        }

        internal static Bitmap home_watermark
        {
            get { return Image("home_watermark"); }
        }

        internal static Bitmap warning
        {
            get { return Image("warning"); }
        }
    }
}
