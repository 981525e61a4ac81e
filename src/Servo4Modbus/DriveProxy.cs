/*
 * Caches drive parameter values read from binary files, keyed by Modbus address as decimal text,
 * with each value held as eight hex digits. UpdateProxyWithFile sends each file either to the MSM
 * parser (ids 100.20 to 100.27) or to the configuration parser. The configuration parser also
 * records which addresses each file added, so sending the same file again replaces its old
 * entries. Callers feed files and then call UpdateFinished. GetConfigData answers only in the
 * valid state, so lookups fail while files are being fed and after ClearData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servo4Debug;

namespace Servo4Modbus
{
    public class DriveProxy
    {
        private Dictionary<string, string> driveData;
        private ProxyState myState;

        public Dictionary<string, IList<string>> modbusAddressByFileNames = new Dictionary<string, IList<string>>();

        public DriveProxy()
        {
            myState = ProxyState.empty;
            driveData = new Dictionary<string, string>();
        }

        public ProxyState State
        {
            get { return myState; }
        }
        public Dictionary<string, string> DriveData
        {
            get { return driveData; }
        }

        public void ClearData()
        {
            myState = ProxyState.empty;
            driveData.Clear();
        }

        /// <summary>
        /// Returns false and leaves hexValue untouched when the proxy is not valid or the address
        /// is unknown.
        /// </summary>
        public bool GetConfigData(string mbAddress, ref string hexValue)
        {
            if (myState == ProxyState.valid)
            {
                if (driveData.ContainsKey(mbAddress))
                {
                    hexValue = driveData[mbAddress];
                    return true;
                }
            }

            return false;
        }

        public void UpdateFinished()
        {
            myState = ProxyState.valid;
        }

        /// <summary>
        /// Every update switches the state to filling, so GetConfigData refuses until
        /// UpdateFinished is called again.
        /// </summary>
        public void UpdateProxyWithFile(byte fileid1, byte fileid2, byte fileid3, byte fileid4, byte[] file)
        {
            myState = ProxyState.filling;

            // fileid1 of 100 with fileid2 from 20 to 27 selects the MSM layout; every other id
            // uses the configuration layout.
            if (fileid1 == 100 && (fileid2 > 19 && fileid2 < 28))
            {
                UpdateMSMFile(fileid2, file);
            }
            else
            {
                string filename = fileid1 + "." + fileid2 + "." + fileid3 + "." + fileid4;
                // The file's old addresses are removed before parsing, so addresses missing from
                // the new version disappear and those still present are added again.
                if (modbusAddressByFileNames.ContainsKey(filename))
                {
                    foreach (string address in modbusAddressByFileNames[filename])
                    {
                        driveData.Remove(address);
                    }
                }
                IList<string> modbusAddressLst = UpdateConfigFile(file);

                if (modbusAddressByFileNames.ContainsKey(filename))
                {
                    modbusAddressByFileNames.Remove(filename);
                }
                modbusAddressByFileNames.Add(filename, modbusAddressLst);
            }
        }

        /// <summary>
        /// Configuration layout: four header bytes, then 8-byte records made of a 2-byte address, a
        /// 2-byte reserved/datatype word and a 4-byte value. Each record is parsed from its own
        /// start offset, so an exception skips only that record. Example: a 20-byte file yields
        /// records at offsets 4 and 12.
        /// </summary>
        private IList<string> UpdateConfigFile(byte[] file)
        {
            IList<string> modbusAddressLst = new List<string>();

            if (file == null || file == null)
            {
                return modbusAddressLst;
            }
            for (int i = 4; i < file.Length; i = i + 8)
            {
                try
                {
                    int position = i;
                    ReadModbusDatatypeValue(file, ref position, modbusAddressLst);
                }
                catch (Exception e)
                {
                    DebugOutput.WriteDebug(String.Format("DriveProxy.UpdateConfigFile : Exception at index {0}; FileLenght={1}", i, file.Length));
                    DebugOutput.WriteException(e);
                }
            }

            return modbusAddressLst;
        }

        /// <summary>
        /// The subindex byte must be even or an exception is thrown. The address is the two bytes
        /// read big-endian and printed in decimal, and position moves past them.
        /// </summary>
        private string getModbusAddress(byte[] file, ref int position)
        {
            Byte index = file[position];
            Byte subindex = file[position + 1];

            if (index < 0)
            {
                throw new Exception("Invalid index of modbus address (should be more than 0)");
            }
            if (subindex % 2 != 0)
            {
                throw new Exception("Invalid sub-index of modbus address (should be even)");
            }

            return ReadWord(file, ref position).ToString();
        }

        private UInt16 ReadWord(byte[] file, ref int position)
        {
            // Big-endian: the bytes 0x12 and 0x34 give 0x1234, which is 4660.
            UInt16 read = (ushort)(file[position] << 8 | file[position + 1]);
            position = position + 2;
            return read;
        }

        private void ReadModbusDatatypeValue(byte[] file, ref int position, IList<string> modbusAddressLst)
        {
            // Index and sub-index of modbus.interface.function from file (sub 2 because index are automatically generated by ItemCollection and start from 1)
            Byte index = (Byte)(file[position] - 1);
            // Index and subindex are used only for the log text.
            Byte subindex = (Byte)(file[position + 1] / 2);
            string indexAndSubIndex = string.Format("{0,2}.{1,2}", index, subindex);

            // Modbus address
            string mbAddress = getModbusAddress(file, ref position);

            // Reserved (2 bits), datatype
            ReadWord(file, ref position);

            // Value
            string hexadecimal = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", file[position], file[position + 1],
                                            file[position + 2], file[position + 3]);

            position = position + 4;

            // An address seen before takes the new value but is not added to this file's list, so
            // it stays tied to the file that first added it.
            if (driveData.ContainsKey(mbAddress))
            {
                DebugOutput.WriteDebug(string.Format("Proxy:ReadModbusDatatypeValue: {0} already exists - old value: 0x{1}", indexAndSubIndex, driveData[mbAddress]));
                driveData[mbAddress] = hexadecimal;
            }
            else
            {
                driveData.Add(mbAddress, hexadecimal);
                if (modbusAddressLst != null)
                {
                    modbusAddressLst.Add(mbAddress);
                }
            }

            DebugOutput.WriteDebug(string.Format("Proxy:ReadModbusDatatypeValue: {0} - 0x{1}", indexAndSubIndex, hexadecimal));
        }

        /// <summary>
        /// MSM layout: a dataset-count word and an object-count word, then for each dataset a
        /// 2-byte ID followed by that many 8-byte records. Values go into driveData without a
        /// per-file address list.
        /// </summary>
        private void UpdateMSMFile(byte fileid2, byte[] file)
        {
            if (file == null || file == null)
            {
                return;
            }

            /* 2 bytes die Anzahl an Datensätzen im File
			 * 2 bytes die Anzahl an Objekten in den Datensätzen (alle Datensätze haben gleiche länge)
			 * 2 bytes DatensatzID
			 */
            int position = 0;

            UInt16 numberDataSets = ReadWord(file, ref position);
            UInt16 numberObjects = ReadWord(file, ref position);

            for (int i = 0; i < numberDataSets; i++)
            {
                UInt16 iDatasetID = ReadWord(file, ref position);

                try
                {
                    for (int j = 0; j < numberObjects; j++)
                    {
                        ReadModbusDatatypeValue(file, ref position, null);
                    }
                }
                catch (Exception)
                {
                    DebugOutput.WriteDebug(String.Format("Exception at datasetnumber={0}; FileLenght={1}", iDatasetID, file.Length));
                    // After a failure, parsing jumps to the start of the next dataset. With 3
                    // objects each dataset is 2 + 24 = 26 bytes, so if dataset 0 fails, parsing
                    // resumes at 4 + 26 = 30.
                    position = 4 + ((i + 1) * (2 + (numberObjects * 8)));
                }
            }
        }
    }
}
