/*
 * Decodes a raw byte block from a device into a file's parameter attributes, at four bytes per
 * content element, in content order. CanWriteData rejects null or empty data and only logs a size
 * mismatch. WriteInFile reads each word, widens it to Int64 as signed or unsigned depending on the
 * attribute, and applies it through ChangeFrom, logging any that fail. EncodeContent returns an
 * empty array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ParametersManager;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

using Servo4utils;



using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations;

using Servo4Debug;

namespace Servo4.Encoders
{
    public class FastMonitoringFileEncoder : FileEncoder
    {
        public override bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData)
        {
            if ( fileData == null || fileData.Length < 1 )
                return false;

            // Each element needs four bytes, so three elements expect 12 bytes. A mismatch is only
            // logged, and WriteInFile then stops when either the elements or the data run out.
            if (fileToWriteOn.GetContent().Count * 4 != fileData.Length){
                DebugOutput.WriteDebug("File encoder : Count of Parameters in the file does not match to the data read from the device.");
            }

            return true;
        }

        public override byte[] EncodeContent(IFileContent fileToEncode)
        {
            return new byte[0];
        }

        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData)
        {
            IList<FileContentElement> contentElements = fileToEncode.GetContent();
            int currentIndex = 0;


            foreach (FileContentElement element in contentElements)
            {
                IAttribute attribute = element.GetAttribute();
                bool isSigned = ServoUtils.IsAttributeSigned(attribute);

                // Stops before a partial word, so trailing bytes that don't fill four are ignored.
                if (currentIndex + 4 > fileData.Length)
                    break;

                byte[] byteArray = new byte[4];
                Array.Copy(fileData, currentIndex, byteArray, 0, 4);
                // Reversing puts the first byte last. On a little-endian host, bytes 00 00 01 02
                // then read as 0x0102, which is 258.
                Array.Reverse(byteArray);

                Int64 value;

                // Signed attributes keep their sign, so FF FF FF FF gives -1. Unsigned ones give
                // 4294967295.
                if (isSigned)
                {
                    int val = BitConverter.ToInt32(byteArray, 0);
                    value = Convert.ToInt64(val);
                }
                else
                {
                    uint val = BitConverter.ToUInt32(byteArray, 0);
                    value = Convert.ToInt64(val);
                }

                IParameter parameter = attribute.Parent as IParameter;
                string parameterId = (parameter != null) ? parameter.Id :
                    "not a parameter";

                bool setSuccess = attribute.ChangeFrom(this, value);
                if (!setSuccess)
                {
                    DebugOutput.WriteError("File encoder : " + parameterId + " failed to be set to 0x" + value.ToString("X4"));
                }

                currentIndex += 4;

                // Ends the loop once the data is fully consumed, even if elements remain, and logs
                // where it stopped.
                if (currentIndex >= fileData.Length)
                {
                    string msg = String.Format("File encoder Write in file: currentIndex ({0}) >= fileData.Length ({1})", currentIndex, fileData.Length);
                    DebugOutput.WriteDebug(msg);
                    break;
                }
            }
        }
    }
}
