namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Generic;
    using Tools;

    /// <summary>
    /// Default implementation of a '<see cref="IValueDataComponent&lt;TValue&gt;"/> who uses
    /// the '<see cref="System.Drawing.Color"/>' type as value type.
    /// </summary>
    public class ColorStringDataComponentDefault : ValueDataComponentBase<Color>
    {
        #region ColorStringDataComponentDefault Enumeration

        /// <summary>
        /// List of the Color components.
        /// </summary>
        public enum ColorComponentIds
        {
            /// <summary>
            /// Alpha component of the Color.
            /// </summary>
            Alpha = 0,
            
            /// <summary>
            /// Red component of the Color.
            /// </summary>
            Red = 1,
            
            /// <summary>
            /// Green component of the Color.
            /// </summary>
            Green = 2,
            
            /// <summary>
            /// Blue component of the Color.
            /// </summary>
            Blue = 3
        }

        #endregion

        #region Constants
        /// <summary>
        /// The name of the '<see cref="ColorStringDataComponentDefault.ConvertValueFromString"/>'
        /// function.
        /// </summary>
        private const string _FunctionNameConvertValueFromString = "ConvertValueFromString";

        /// <summary>
        /// Format used to report when we can not get a Color component from the color string.
        /// <list type="table">
        /// <item><term>0</term>
        /// <description>
        /// [ContainerName].
        /// </description>
        /// </item>
        /// <item><term>1</term>
        /// <description>
        /// function name in which the error has happened.
        /// </description>
        /// </item>
        /// <item><term>2</term>
        /// <description>
        /// The name of the color component getting interpreted.
        /// </description>
        /// </item>
        /// <item><term>3</term>
        /// <description>
        /// the color string that can not be transformed.
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        private const string _ErrorMsgCanNotGetColorComponentFromString = "{0}-{1} : error while getting the \"{2}\" color component from the color description \"{3}\".";

        /// <summary>
        /// The name of the root XML node used to configure ths instance.
        /// </summary>
        private const string _RootXmlNodeName = "ColorStringDataComponentBaseConfiguration";

        /// <summary>
        /// Number of color components.
        /// </summary>
        private const int _ColorComponentsCount = 4;

        /// <summary>
        /// Format color as alpha;red;green;blue (e.g. "255;255;0;0").
        /// </summary>
        private const string _ColorFormat = "{0};{1};{2};{3}";
        #endregion

        #region Fields


        /// <summary>
        /// The color component separators.
        /// </summary>
        private readonly char[] colorComponentSeparator = new char[] { ';' };
        
        #endregion
        #region ColorStringDataComponentDefault constructor

        /// <summary>
        /// Initializes a new instance of the
        /// '<see cref="ColorStringDataComponentDefault">ColorStringDataComponentDefault</see>' class.
        /// </summary>
        /// <param name="kernel">The kernel reference.</param>
        public ColorStringDataComponentDefault(IKernel kernel)
            : base(kernel)
        {
            // initialize the configuration
            this.RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }
        #endregion

        #region Methods

        #region Methods inherited from ValueDataComponentBase<Color>

        #region ValuesAreEquals method

        /// <summary>
        /// Checks whether the two values are equals or not.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <returns>
        /// '<c>true</c>' if the two values are equals, '<c>false</c>' otherwise.
        /// </returns>
        public override bool ValuesAreEquals(Color value1, Color value2)
        {
            // Color.Equals also compares the name and known-colour state. So Color.Red and
            // Color.FromArgb(255, 255, 0, 0) are not equal although their ARGB values match.
            return value1.Equals(value2);
        }

        #endregion

        #region ConvertValueFromString method

        /// <summary>
        /// Converts the specified value expressed under its '<see cref="System.String"/>'
        /// representation to it value representation.
        /// </summary>
        /// <param name="valueString">The value representation under '<see cref="System.String"/>'
        /// format.</param>
        /// <returns>
        /// The value that corresponds to the specified '<paramref name="valueString"/>'
        /// representation.
        /// </returns>
        /// <exception cref="UnconvertableStringValueException">if the
        /// <code>valueString</code> can not be converted.
        /// </exception>
        public override Color ConvertValueFromString(string valueString)
        {
            // Null or empty input, or a string with fewer than four parts, yields Color.Empty
            // rather than an exception.
            Color color = Color.Empty;
            if (!string.IsNullOrEmpty(valueString))
            {
                // The split is capped at four parts, so extra separators stay in the last part.
                // For example "255;255;0;0;9" gives a blue part of "0;9", which then fails to
                // parse.
                string[] colorComponentStringArray = valueString.Split(this.colorComponentSeparator, _ColorComponentsCount);

                // Parts are read in alpha, red, green, blue order, matching _ColorFormat and
                // ConvertValueToString.
                if (colorComponentStringArray.Length == _ColorComponentsCount)
                {
                    string colorComponentString = colorComponentStringArray[(int)ColorComponentIds.Alpha];
                    int alpha;
                    try
                    {
                        // int.Parse uses the current culture and accepts surrounding white space.
                        // An empty part, as in "255;;0;0", throws FormatException.
                        alpha = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    colorComponentString = colorComponentStringArray[(int)ColorComponentIds.Red];
                    int red;
                    try
                    {
                        red = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    colorComponentString = colorComponentStringArray[(int)ColorComponentIds.Green];
                    int green;
                    try
                    {
                        green = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    colorComponentString = colorComponentStringArray[(int)ColorComponentIds.Blue];
                    int blue;
                    try
                    {
                        blue = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    // FromArgb throws ArgumentException when any part is outside 0 to 255, for
                    // example "256;0;0;0". "255;255;0;0" gives opaque red.
                    color = Color.FromArgb(alpha, red, green, blue);
                }
            }

            return color;
        }
        #endregion

        #endregion
        #region ConvertValueToString method

        /// <summary>
        /// Converts the specified value to the corresponding string representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The correspond '<see cref="System.String"/>' representation of the specified '
        /// <paramref name="value"/>'.
        /// </returns>
        public virtual string ConvertValueToString(Color value)
        {
            // Invariant culture keeps the output parseable, so Color.Red becomes "255;255;0;0".
            // Color.Empty becomes "0;0;0;0", which parses back to a transparent black that is not
            // equal to Color.Empty.
            return string.Format(CultureInfo.InvariantCulture, _ColorFormat, value.A, value.R, value.G, value.B);
        }
        #endregion

        #region Methods inherited from ValueDataComponent<TValue>

        /// <summary>
        /// Converts the specified attribute value to the corresponding
        /// '<see cref="TValue"/>' value.
        /// </summary>
        /// <param name="attributeValue">The attribute value.</param>
        /// <returns>
        /// The correspound '<see cref="TValue"/> value.
        /// </returns>
        protected override Color ConvertValueFromAttributeValue(object attributeValue)
        {
            // A null attribute value throws NullReferenceException here instead of giving
            // Color.Empty.
            return ConvertValueFromString(attributeValue.ToString());
        }


        /// <summary>
        /// Converts the specified '<see cref="TValue"/>' value to the attribute value.
        /// </summary>
        /// <param name="value">The '<see cref="TValue"/>' value to convert.</param>
        /// <returns>
        /// The converted attribute value.
        /// </returns>
        protected override object ConvertValueToAttributeValue(Color value)
        {
            // Stored attribute values therefore always use the alpha;red;green;blue string form.
            return ConvertValueToString(value);
        }

        #endregion

        #endregion
    }
}
