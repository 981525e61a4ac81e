/*
 * Parses a big-endian scope upload into a header, a trigger description and one sample array per
 * channel. Interprete walks the buffer with a single running offset and reads fixed-size fields in
 * layout order through the three byte readers. Results are published through read-only properties.
 * Each call first discards earlier results, and DataValid becomes true only once the whole buffer
 * has been read without an exception.
 */
using System;
using System.Collections.Generic;

namespace servo4scope
{
    /// <summary>
    /// Trigger settings copied from the upload header. UpdateScopeData turns SamplingTime into the
    /// x-axis step and uses TriggerDelay as the signed sample count that shifts that axis.
    /// </summary>
    public struct Trigger
    {
        public ushort TriggerModbus;
        public uint SamplingTime;
        public uint TriggerValue1;
        public ushort TriggerOperation;
        public short TriggerDelay;
        public ushort TriggerPositionInTable;
        public ushort ScopeMode;
    }

    internal class ScopeDataInterpreter
    {
        /// <summary>
        /// Number of address slots in the header. All slots are present in the layout even when
        /// fewer channels are used, so the offset always moves past all four.
        /// </summary>
        private const int MAX_CHANNELS = 4;
        private List<Channel> _channels;
        private bool _dataValid;
        private uint _version;
        private ushort _numberOfChannels;
        private ushort _numberOfPoints;
        private uint _powerElapsedTime;
        private byte[] _scopeData;
        private Trigger _trigger;

        #region ctor

        public ScopeDataInterpreter()
        {
            _dataValid = false;
            _numberOfChannels = 0;
            _numberOfPoints = 0;
            _channels = new List<Channel>();
            _trigger = new Trigger();
        }

        #endregion ctor

        #region public API

        public List<Channel> Channels
        {
            get { return _channels; }
        }

        public bool DataValid
        {
            get { return _dataValid; }
        }

        public ushort NumberOfChannels
        {
            get { return _numberOfChannels; }
        }

        public ushort NumberOfPoints
        {
            get { return _numberOfPoints; }
        }

        public byte[] ScopeFile
        {
            get { return _scopeData; }
            set { _scopeData = value; }
        }

        public Trigger Trigger
        {
            get { return _trigger; }
        }

        /// <summary>
        /// Stores the buffer in ScopeFile and then parses it. The buffer is kept, so a later call
        /// to the parameterless overload parses the same bytes again.
        /// </summary>
        public bool Interprete(byte[] bytearray)
        {
            ScopeFile = bytearray;

            return Interprete();
        }

        public bool Interprete()
        {
            // Each portion of data format is parsed with an index 
            int index = 0;
            // Results are reset before the null check, so a null buffer leaves zero counts, no
            // channels and an empty trigger instead of data from an earlier call.
            _dataValid = false;
            _numberOfChannels = 0;
            _numberOfPoints = 0;
            _channels = new List<Channel>();
            _trigger = new Trigger();

            if (_scopeData == null)
            {
                return false;
            }
            // A read past the end of the buffer makes Array.Copy throw, and the catch below turns
            // that into a false result. Fields read before the failure keep their values.
            try
            {
                _version = ReadDoubleWord(ScopeFile, index);
                index += 4;

                _numberOfChannels = ReadWord(ScopeFile, index);
                index += 2;

                _numberOfPoints = ReadWord(ScopeFile, index);
                index += 2;

                // Read channels modbus adresses
                for (int i = 0; i < MAX_CHANNELS; i++)
                {
                    // Only the first _numberOfChannels slots become channels, and each is sized
                    // for every point. The cast keeps the low 16 bits of the 32-bit slot.
                    if (i < _numberOfChannels)
                    {
                        Channel newChannel = new Channel((ushort)ReadDoubleWord(ScopeFile, index), _numberOfPoints);
                        _channels.Insert(i, newChannel);
                    }
                    index += 4;
                }

                // The trigger block starts at offset 24, after the 8-byte header and the 16 bytes
                // of address slots. Together with the elapsed-time field it ends at offset 48,
                // where the samples begin.
                _trigger.TriggerModbus = (ushort)ReadDoubleWord(ScopeFile, index);
                index += 4;
                _trigger.SamplingTime = ReadDoubleWord(ScopeFile, index);
                index += 4;
                _trigger.TriggerValue1 = ReadDoubleWord(ScopeFile, index);
                index += 4;
                _trigger.TriggerOperation = ReadWord(ScopeFile, index);
                index += 2;
                _trigger.TriggerDelay = ReadWordSigned(ScopeFile, index);
                index += 2;
                _trigger.TriggerPositionInTable = ReadWord(ScopeFile, index);
                index += 2;
                _trigger.ScopeMode = ReadWord(ScopeFile, index);
                index += 2;

                _powerElapsedTime = ReadDoubleWord(ScopeFile, index);
                index += 4;

                // Samples are interleaved by point: all channels of point 0 come first, then all
                // channels of point 1, and so on. With 2 channels, channel 1 at point 3 sits at 48
                // + (3 * 2 + 1) * 4 = 76, and 3 points need 48 + 24 = 72 bytes in total.
                for (int j = 0; j < _numberOfPoints; j++)
                {
                    for (int i = 0; i < NumberOfChannels; i++)
                    {
                        _channels[i].Points.SetValue(ReadDoubleWord(ScopeFile, index), j);
                        index += 4;
                    }
                }

                _dataValid = true;
                return true;
            }

            catch (Exception)
            {
                _dataValid = false;
                return false;
            }
        }

        #endregion public API

        #region private functions

        /// <summary>
        /// Reads four bytes most significant first. The copy is reversed on little-endian hosts
        /// before BitConverter sees it, so the bytes 00 00 01 02 give 258 on any host.
        /// </summary>
        private uint ReadDoubleWord(byte[] bytearray, int index)
        {
            byte[] word = new byte[4];

            Array.Copy(bytearray, index, word, 0, 4);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(word, 0, 4);
            }

            return BitConverter.ToUInt32(word, 0);
        }

        /// <summary>
        /// Same big-endian read for a 16-bit unsigned field, so the bytes 01 02 give 258.
        /// </summary>
        private ushort ReadWord(byte[] bytearray, int index)
        {
            byte[] word = new byte[2];

            Array.Copy(bytearray, index, word, 0, 2);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(word, 0, 2);
            }

            return BitConverter.ToUInt16(word, 0);
        }

        /// <summary>
        /// Signed variant of ReadWord, so the bytes FF FE give -2. This is how a negative
        /// TriggerDelay arrives.
        /// </summary>
        private short ReadWordSigned(byte[] bytearray, int index)
        {
            byte[] word = new byte[2];

            Array.Copy(bytearray, index, word, 0, 2);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(word, 0, 2);
            }

            return BitConverter.ToInt16(word, 0);
        }

        #endregion private functions
    }
}
