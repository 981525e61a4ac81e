/*
 * Holds one scope channel: the register address it samples and a raw unsigned sample array whose
 * length is fixed at construction.
 */
namespace servo4scope
{
    public class Channel
    {
        public ushort ModbusAddress { get; private set; }

        // Values of the signal. 
        public uint[] Points { get; private set; }

        public Channel(ushort modbusAdress, int numberOfPoints)
        {
            ModbusAddress = modbusAdress;
            Points = new uint[numberOfPoints];
        }
    }
}
