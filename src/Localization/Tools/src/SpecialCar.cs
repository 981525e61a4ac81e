/*
 * Holds a pair of strings, an original text and its encoded form, set once by the constructor and
 * exposed through read-only properties.
 */
using System;

namespace Localization.Tools.src
{
    public class SpecialCar
    {
        public SpecialCar(String _origine, String _encode)
        {
            this.origine = _origine;
            this.encode = _encode;
        }

        private String encode;
        public String Encode
        {
            get { return encode; }
        }
        private String origine;
        public String Origine
        {
            get { return origine; }
        }
    }

}
