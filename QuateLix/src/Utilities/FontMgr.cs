/*
 * Builds one shared set of GDI+ fonts, each stored under a string alias, and picks the typeface
 * from the current locale's culture name. The single instance is created lazily, and its private
 * constructor fills the alias-to-Font dictionary, so all twenty aliases exist before RetrieveFont
 * can read any of them. CJK cultures get their own face with the bold styles turned into regular,
 * and every other culture uses Arial with bold where asked. A face that cannot be loaded is
 * replaced by Arial Unicode MS, and all sizes are in pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace QuateLix.Utilities
{
	public class FontMgr
	{
		#region Font Constants

		/// <summary>
		/// Each alias is a dictionary key that CreateFontsAndAlias registers, so a new constant
		/// needs a matching CreateFontAndAlias call there or RetrieveFont will throw for it.
		/// </summary>
		public const string FontTitleBar = "Text-TitleBar";
		public const string FontNotification = "Text-Notification";
		public const string FontBody = "Text-Body";
		public const string FontEcoSystem = "Text-Ecosystem";
		public const string FontEcoSystemVolumeName = "Text-EcosystemVolumeName";
		public const string FontWarning = "Text-Warning";
		public const string FontSmallText = "Text-Small";
		public const string FontVerySmallText = "Text-VerySmall";
		public const string FontHeaderStandard = "Header-Standard";
		public const string FontHeaderSmall = "Header-Small";
		
		public const string FontEntryField = "Entry-Field";
		public const string FontButtonLarge = "Button-Large";
		public const string FontButtonStandard = "Button-Standard";
		public const string FontCheckbox = "Text-Checkbox";
		public const string FontHyperlink = "Text-Hyperlink";

		public const string FontGaugeFlag = "Gauge-Flag";
		public const string FontGaugeContent = "Gauge-Text-Content";
		public const string FontGaugeFolder = "Gauge-Text-Folder";
		public const string FontGaugeRolloverContent = "GaugeRollover-Text-Content";
		public const string FontGaugeRolloverFolder = "GaugeRollover-Text-Folder";
		#endregion

		#region Singleton
		private static FontMgr _instance;
		/// <summary>
		/// The instance is built on first access, so the first RetrieveFont call pays for creating
		/// every font. CreateInstance writes the same field, so whichever of the two runs first
		/// creates the instance both return.
		/// </summary>
		private static FontMgr Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FontMgr();
				}
				return _instance;
			}
		}
		#endregion

		#region Data
		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key, so each alias can be
		/// registered only once per instance.
		/// </summary>
		private Dictionary<string, Font> _fontDict = new Dictionary<string, Font>();
		/// <summary>
		/// The default comparer is case-sensitive, which is why both the mixed-case and the
		/// upper-case spelling of each style are added, while a form such as "bold" has no entry.
		/// </summary>
		private Dictionary<string, FontStyle> _styleDict = new Dictionary<string, FontStyle>();
		#endregion

		#region Construction/Setup

		private FontMgr()
		{
			// Style string to style mappings
			_styleDict.Add("Regular", FontStyle.Regular);
			_styleDict.Add("REGULAR", FontStyle.Regular);
			_styleDict.Add("Bold", FontStyle.Bold);
			_styleDict.Add("BOLD", FontStyle.Bold);
			_styleDict.Add("Italic", FontStyle.Italic);
			_styleDict.Add("ITALIC", FontStyle.Italic);
			_styleDict.Add("UnderLine", FontStyle.Underline);
			_styleDict.Add("UNDERLINE", FontStyle.Underline);
			_styleDict.Add("Strikeout", FontStyle.Strikeout);
			_styleDict.Add("STRIKEOUT", FontStyle.Strikeout);

			// Create Standard Application Fonts
			CreateApplicationFonts();
		}

		/// <summary>
		/// Lets startup build the fonts eagerly, and it returns the same object that RetrieveFont
		/// later uses.
		/// </summary>
		public static FontMgr CreateInstance()
		{
			if (_instance == null)
			{
				_instance = new FontMgr();
			}
			return _instance;
		}

		#endregion

		#region Core Font Creation
		private void CreateApplicationFonts()
        {
            // Fonts can be language specific
            // N.B. Only CJK languages load inline at the moment - the rest fall through and use
            // Arial or Arial Unicode MS (if they don't have a custom font)

            string cultureName = LocaleMgr.CultureName;
            // Matching is by exact string, so a name such as "zh_SG.lproj" that is not listed
            // falls to the default case and gets Arial.
            switch (cultureName)
            {
                case "zh_CN.lproj":
                    {
                        // Chinese simplified - SimSun
                        CreateSimSunFonts();
                        break;
                    }
                case "zh_TW.lproj":
                case "zh_HK.lproj":
                    {
                        // Chinese traditional - MingLiU
                        CreateMingLiFonts();
                        break;
                    }
                case "ja_JP.lproj":
                    {
                        // Japanese - MS UI Gothic
                        CreateGothicFonts();
                        break;
                    }
                case "ko_KR.lproj":
                    {
                        // Korean - Gulim
                        CreateGulimFonts();
                        break;
                    }
                default:
                    {
                        // Arial or (if it's there) Arial Unicode MS handles the rest
                        CreateArialFonts();
                        break;
                    }
            }
        }
        private void CreateArialFonts()
        {
            CreateFontsAndAlias("Arial", true);
        }
        private void CreateMingLiFonts()
        {
            CreateFontsAndAlias("MingLiU", false);

        }

        private void CreateSimSunFonts()
        {
            CreateFontsAndAlias("SimSun", false);
        }

        private void CreateGulimFonts()
        {
            CreateFontsAndAlias("Gulim", false);
        }

        private void CreateGothicFonts()
        {
            CreateFontsAndAlias("MS UI Gothic", false);
        }
		/// <summary>
		/// When createBold is false, every alias that would be bold is created regular instead, so
		/// FontHeaderStandard is Arial 14px Bold but SimSun 14px Regular. All twenty aliases are
		/// added, so a second call on the same instance throws at the first Add.
		/// </summary>
		private void CreateFontsAndAlias(string face, bool createBold)
		{
			CreateFontAndAlias(face, 21f, FontStyle.Regular, FontTitleBar);
			CreateFontAndAlias(face, 14f, FontStyle.Regular, FontNotification);
			CreateFontAndAlias(face, 12f, FontStyle.Regular, FontBody);
			CreateFontAndAlias(face, 11f, FontStyle.Regular, FontEcoSystem);
			CreateFontAndAlias(face, 14f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontEcoSystemVolumeName);
			CreateFontAndAlias(face, 10f, FontStyle.Regular, FontWarning);
			CreateFontAndAlias(face, 10f, FontStyle.Regular, FontSmallText);
			CreateFontAndAlias(face, 8f, FontStyle.Regular, FontVerySmallText);
			CreateFontAndAlias(face, 14f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontHeaderStandard);
			CreateFontAndAlias(face, 11f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontHeaderSmall);
			CreateFontAndAlias(face, 12f, FontStyle.Regular, FontEntryField);
			CreateFontAndAlias(face, 14f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontButtonLarge);
			CreateFontAndAlias(face, 12f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontButtonStandard);
			CreateFontAndAlias(face, 12f, FontStyle.Regular, FontCheckbox);
			CreateFontAndAlias(face, 10f, FontStyle.Regular, FontHyperlink);
			CreateFontAndAlias(face, 10f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontGaugeFlag);
			CreateFontAndAlias(face, 11f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontGaugeFolder);
			CreateFontAndAlias(face, 11f, FontStyle.Regular, FontGaugeContent);
			CreateFontAndAlias(face, 14f, (createBold ? FontStyle.Bold : FontStyle.Regular), FontGaugeRolloverFolder);
			CreateFontAndAlias(face, 14f, FontStyle.Regular, FontGaugeRolloverContent);
		}

        /// <summary>
        /// Public, but adding an alias that already exists, including any of the built-in ones,
        /// throws ArgumentException from the dictionary.
        /// </summary>
        public void CreateFontAndAlias(string fontName, float emSize, FontStyle style, string fontAlias)
		{
			_fontDict.Add(fontAlias, CreateFont(fontName, emSize, style));
		}

		/// <summary>
		/// The FontFamily constructor throws ArgumentException when the face is not installed, and
		/// the catch then substitutes Arial Unicode MS. If that face is missing too, the second
		/// constructor throws out of this method. With GraphicsUnit.Pixel, an emSize of 12f means
		/// 12 pixels, not 12 points.
		/// </summary>
		public Font CreateFont(string fontName, float emSize, FontStyle style)
		{
			FontFamily family = null;
			try
			{
				family = new FontFamily(fontName);
			}
			catch (Exception)
			{
				family = new FontFamily("Arial Unicode MS");
			}
			return new Font(family, emSize, style, GraphicsUnit.Pixel);
		}

		#endregion

		#region Misc
		/// <summary>
		/// An alias that is not in the dictionary throws KeyNotFoundException, and the first call
		/// also triggers construction of the whole font set.
		/// </summary>
		public static Font RetrieveFont(string fontString)
		{
			return Instance._fontDict[fontString];
		}
		#endregion

		static FontMgr()
		{
		}
	}
}
