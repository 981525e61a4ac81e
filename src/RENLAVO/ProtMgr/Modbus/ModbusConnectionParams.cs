/*
 * Turns the connect arguments into one key string, so that connects to the same address compare
 * equal and hash alike whatever their timeout.
 */
using System;
using System.Globalization;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Address of a Modbus connection (the connect arguments without the timeout); equal
    /// addresses share one connection.
    /// </summary>
    public class ModbusConnectionParams : ConnectionParams
    {
        private readonly string address = string.Empty;

        public ModbusConnectionParams(object[] connectArguments)
        {
            for (int index = 0; index < connectArguments.Length - 1; index++)
            {
                address += Convert.ToString(connectArguments[index], CultureInfo.InvariantCulture) + "|";
            }
        }

        public override bool Equals(object obj)
        {
            ModbusConnectionParams other = obj as ModbusConnectionParams;
            return other != null && other.address == address;
        }

        /// <summary>
        /// Hashes the same string that Equals compares, so equal keys always get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return address.GetHashCode();
        }
    }
}
