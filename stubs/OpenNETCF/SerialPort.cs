// Stand-in for OpenNETCF's serial port library (OpenNETCF.IO.Ports), which no package registry
// serves: only the member NortaRel calls, handing on to System.IO.Ports, which does the work.
namespace OpenNETCF.IO.Ports
{
    public class SerialPort
    {
        /// <summary>
        /// The names of the serial ports present now.
        /// </summary>
        public static string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }
    }
}
