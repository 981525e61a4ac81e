using System;
using ParametersManager.Valorizations.Attributes;

using System.Drawing;
using System.Globalization;

using ParametersManager.Valorizations.Parameters;

namespace ExtGUILibrary.Common
{
    /// <summary>
    /// Display style (text, bitmap or check box) read from a style definition parameter.
    /// </summary>
    public sealed class StyleDefinitionSetting : IComparable
    {
        #region Public Enumeration

        /// <summary>
        /// The bitmap display mode.
        /// </summary>
        public enum eBitmapDisplayMode
        {
            Center,
            Normal,
            Stretch
        }

        /// <summary>
        /// The style type of the <code>StyleDefinitionSetting</code>.
        /// </summary>
        public enum eStyleType
        {
            TextStyle,
            BmpStyle,
            CheckBoxStyle,
            LabelStyle = TextStyle,
            ImageView = BmpStyle,
            BackColor = TextStyle
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Key used by CompareTo; copied from the parameter Id and compared without regard to case.
        /// </summary>
        private string m_strId = string.Empty;

        /// <summary>
        /// Type of style for <code>StyleDefinitionSetting</code> object.
        /// </summary>
        private eStyleType m_eStyleType;

        /// <summary>
        /// Font name used in the <code>StyleDefinitionSetting</code> object as string value.
        /// </summary>
        private string m_strFontName;

        /// <summary>
        /// Bold flag of the <code>StyleDefinitionSetting</code> object as bool value.
        /// </summary>
        private bool m_bBold;

        /// <summary>
        /// Italic flag of the <code>StyleDefinitionSetting</code> object as bool value.
        /// </summary>
        private bool m_bItalic;

        /// <summary>
        /// Font size of the <code>StyleDefinitionSetting</code> object as short value.
        /// </summary>
        private short m_iFontSize;

        /// <summary>
        /// Font color of the <code>StyleDefinitionSetting</code> object as Color value.
        /// </summary>
        private Color m_cFontColor;

        /// <summary>
        /// Background color of the <code>StyleDefinitionSetting</code> object as Color value.
        /// </summary>
        private Color m_cBackColor;

        /// <summary>
        /// Stays empty unless a BmpStyle parameter supplies "BmpPath".
        /// </summary>
        private string m_strBitmapPath = string.Empty;
        private short m_iDisplayWidth;
        /// <summary>
        /// Loaded lazily by GetBitmapImage and kept for the lifetime of the instance.
        /// </summary>
        private Image m_BitmapImage;
        private eBitmapDisplayMode m_eBitmapDisplayMode;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleDefinitionSetting"/> class.
        /// </summary>
        /// <param name="styleDefinitionParam">The style definition param.</param>
        public StyleDefinitionSetting(IParameter styleDefinitionParam)
        {
            m_strId = styleDefinitionParam.Id;

            // Defaults used when the BmpDisplayWidth or BmpDisplayMode attribute is absent or
            // cannot be parsed.
            m_iDisplayWidth = 16;
            m_eBitmapDisplayMode = eBitmapDisplayMode.Center;

            try
            {
                // The template id must match an eStyleType member name exactly, since Enum.Parse
                // is case sensitive here; any other value aborts construction.
                m_eStyleType = (eStyleType)Enum.Parse(typeof(eStyleType), styleDefinitionParam.TemplateId);
            }
            catch (Exception exception)
            {
                throw new ExtGUILibraryException("StyleDefinitionSetting::StyleDefinitionSetting()",
                    "The '%1' template cannot be parsed! (%2)", styleDefinitionParam.TemplateId, exception.Message);
            }

            // Only TextStyle and BmpStyle read attributes; a CheckBoxStyle keeps default font,
            // colour and bitmap values apart from the width and mode set above.
            if (m_eStyleType == eStyleType.TextStyle)
            {
                IExtendedAttribute attribute = styleDefinitionParam.GetAttribute("FontName");
                if (attribute != null)
                {
                    m_strFontName = attribute.AsString();
                }

                attribute = styleDefinitionParam.GetAttribute("Bold");
                if (attribute != null)
                {
                    try
                    {
                        // An attribute that is not "True" or "False" (any case) is ignored and the
                        // flag stays false.
                        m_bBold = bool.Parse(attribute.AsString());
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                attribute = styleDefinitionParam.GetAttribute("Italic");
                if (attribute != null)
                {
                    try
                    {
                        m_bItalic = bool.Parse(attribute.AsString());
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                attribute = styleDefinitionParam.GetAttribute("FontSize");
                if (attribute != null)
                {
                    try
                    {
                        // Parsed with the invariant culture so the value does not depend on the
                        // user's locale; an unparsable or out-of-range value leaves the size at 0.
                        m_iFontSize = short.Parse(attribute.AsString(), CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                attribute = styleDefinitionParam.GetAttribute("FontColor");
                if (attribute != null)
                {
                    // Color.FromName does not throw on an unknown name; it yields a colour whose
                    // ARGB components are all zero.
                    m_cFontColor = Color.FromName(attribute.AsString());
                }

                attribute = styleDefinitionParam.GetAttribute("BackColor");
                if (attribute != null)
                {
                    m_cBackColor = Color.FromName(attribute.AsString());
                }
            }
            else if (m_eStyleType == eStyleType.BmpStyle)
            {
                IExtendedAttribute attribute = styleDefinitionParam.GetAttribute("BmpPath");
                if (attribute != null)
                {
                    m_strBitmapPath = attribute.AsString();
                }

                attribute = styleDefinitionParam.GetAttribute("BmpDisplayWidth");
                if (attribute != null)
                {
                    try
                    {
                        // An unparsable or out-of-range width keeps the default of 16.
                        m_iDisplayWidth = short.Parse(attribute.AsString(), CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                attribute = styleDefinitionParam.GetAttribute("BmpDisplayMode");
                if (attribute != null)
                {
                    try
                    {
                        // Any failure, including an unknown or differently cased name, keeps the
                        // default Center mode.
                        m_eBitmapDisplayMode = (eBitmapDisplayMode)Enum.Parse(typeof(eBitmapDisplayMode), attribute.AsString());
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Accepts another StyleDefinitionSetting or a plain string id, so a setting can be found
        /// in a sorted list by its id alone; other types throw and a null argument raises
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result;

            if (obj is StyleDefinitionSetting)
            {
                result = string.Compare(m_strId, (obj as StyleDefinitionSetting).m_strId, true, CultureInfo.InvariantCulture);
            }
            else if (obj.GetType() == typeof(string))
            {
                result = string.Compare(m_strId, (string)obj, true, CultureInfo.InvariantCulture);
            }
            else
            {
                throw new ExtGUILibraryException("StyleDefinitionSetting::CompateTo()", "The object type '%1' is not supported!", obj.GetType().ToString());
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the bold flag.
        /// </summary>
        /// <value>The bold.</value>
        public bool Bold
        {
            get
            {
                return m_bBold;
            }
            set
            {
                m_bBold = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>The color of the font.</value>
        public Color FontColor
        {
            get
            {
                return m_cFontColor;
            }

            set
            {
                m_cFontColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>The background color.</value>
        public Color BackColor
        {
            get
            {
                return m_cBackColor;
            }

            set
            {
                m_cBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the font.
        /// </summary>
        /// <value>The name of the font.</value>
        public string FontName
        {
            get
            {
                return m_strFontName;
            }

            set
            {
                m_strFontName = value;
            }
        }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        /// <value>The size of the font.</value>
        public short FontSize
        {
            get
            {
                return m_iFontSize;
            }

            set
            {
                m_iFontSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the italic flag.
        /// </summary>
        /// <value>The italic.</value>
        public bool Italic
        {
            get
            {
                return m_bItalic;
            }
            set
            {
                m_bItalic = value;
            }
        }

        /// <summary>
        /// Gets the type of the style.
        /// </summary>
        /// <value>The type of the style.</value>
        public eStyleType Type
        {
            get
            {
                return m_eStyleType;
            }
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        /// <value>The Id.</value>
        public string Id
        {
            get
            {
                return m_strId;
            }
        }

        /// <summary>
        /// The relative path of style bitmap.
        /// </summary>
        /// <value>The relative path of bitmap.</value>
        public string BitmapPath
        {
            get
            {
                return m_strBitmapPath;
            }

            set
            {
                m_strBitmapPath = value;
            }
        }

        /// <summary>
        /// The display width of style bitmap.
        /// </summary>
        /// <value>The display width of bitmap.</value>
        public int BitmapDisplayWidth
        {
            get
            {
                return m_iDisplayWidth;
            }

            set
            {
                // The value is truncated to short; for example 70000 is stored as 4464.
                m_iDisplayWidth = (short)value;
            }
        }

        /// <summary>
        /// The first call fixes the image: later calls return the cached image and ignore the
        /// delegate passed in.
        /// </summary>
        public Image GetBitmapImage(KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {
            if (m_BitmapImage == null)
            {
                try
                {
                    m_BitmapImage = Image.FromFile(getFullAbsoluteBitmapsPath(m_strBitmapPath));
                }
                catch (OutOfMemoryException)
                {
                    // Image.FromFile raises OutOfMemoryException for unsupported or corrupt image
                    // data, so an error icon stands in for the picture.
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Error.Handle);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // A missing file shows an exclamation icon instead of an error, so it can be
                    // told apart from a bad file.
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Exclamation.Handle);
                }
                catch (ArgumentException)
                {
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Error.Handle);
                }
            }

            return m_BitmapImage;
        }

        /// <summary>
        /// Gets or sets the display mode of style bitmap.
        /// </summary>
        /// <value>The display mode of bitmap.</value>
        public eBitmapDisplayMode BitmapDisplayMode
        {
            get
            {
                return m_eBitmapDisplayMode;
            }

            set
            {
                m_eBitmapDisplayMode = value;
            }
        }

        /// <summary>
        /// Blends two parts cell colour with one part system highlight; for example a white cell
        /// (255) with a highlight red of 0 gives a red of 170.
        /// </summary>
        public static Color _GetSelectionBackColor(Color cellBackColor)
        {
            return Color.FromArgb((cellBackColor.R * 2 + SystemColors.Highlight.R) / 3,
                                  (cellBackColor.G * 2 + SystemColors.Highlight.G) / 3,
                                  (cellBackColor.B * 2 + SystemColors.Highlight.B) / 3);
        }

        #endregion
    }
}
