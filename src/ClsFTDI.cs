using System;
using System.Timers;
using System.Text;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using FTD2XX_NET;

namespace EscProgrammer
{
    /// <summary>
    /// Wraps one FTDI adapter: detection, port setup and string reads and writes.
    /// </summary>
    class ClsFTDI
    {
        private const byte SUCCESS = 0;             //successful operation
        private const byte FAIL_OPEN = 1;           //unable to open device
        private const byte FAIL_BAUD = 2;           //unable to set baud rate
        private const byte FAIL_FLOW = 3;           //unable to set flow ctrl
        private const byte FAIL_PARITY = 4;         //unable to set parity bits
        private const byte FAIL_TIMEOUT = 5;        //unable to set timeouts
        private const byte FAIL_READ = 6;           //unable to read from device
        private const byte FAIL_WRITE = 7;          //unable to write to device

        private const string END_TRIM_STRING = "\r\n";   //Ascii end string char

        private FTDI.FT_STATUS ftStatus;
        internal FTDI Device;
        private string status;

        internal ClsFTDI()
        {
            Device = new FTDI();
            status = "";
        }

        internal Boolean CheckDevice()
        {
            //This function checks if a device is connected
            //
            uint dev_cnt = 0;
            ftStatus = Device.GetNumberOfDevices(ref dev_cnt);
            if (ftStatus == FTDI.FT_STATUS.FT_OK)
            {
                if (dev_cnt > 1)
                {
                    // Shows the message only on entering the error state, so a caller polling this
                    // repeatedly gets one message box per failure rather than one per call.
                    if (status != "Error")
                    {
                        status = "Error";
                        MessageBox.Show("More than one device connected.  Please make sure only one is attached and try again.");
                    }
                    return false;
                }
                else if (dev_cnt == 0)  //no device connected
                {
                    return false;
                }
            }
            //Problem connecting
            else
            {
                if (status != "Error")
                {
                    status = "Error";
                    MessageBox.Show("Error getting number of devices.  Please try again.");
                }
                return false;
            }

            //Serial device attached - try to init device
            if (initDevice() == SUCCESS)
            {
                if (status != "Connected")
                {
                    status = "Connected";
                }
                return true;
            }
            else
            {
                //device won't init
                status = "";
                return false;
            }
        }

        internal string ReadData(uint readBytes)
        {
            UInt32 BytesRead = 0;
            string RetString;

            ftStatus = Device.Read(out RetString, readBytes, ref BytesRead);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                // A failed read also gives "", the same as an empty reply.
                return "";
            }
            // TrimEnd treats the string as a set of characters, so "OK\r\n\n" becomes "ok" and
            // "\r\n" becomes "".
            RetString = RetString.TrimEnd(END_TRIM_STRING.ToCharArray());
            return RetString.ToLower();
        }

        /// <summary>
        /// Applies each setting in turn and returns the code of the first step that fails, skipping
        /// the remaining steps.
        /// </summary>
        private byte initDevice()
        {
            // A handle left open by an earlier connect or a failed step is released first, or
            // the device cannot be opened again.
            Device.Close();
            //open device
            ftStatus = Device.OpenByIndex(0);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_OPEN;
            }
            //set baud rate
            ftStatus = Device.SetBaudRate(9600);       //9600 (default)
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_BAUD;
            }
            //set parity bits
            ftStatus = Device.SetDataCharacteristics(FTDI.FT_DATA_BITS.FT_BITS_8, FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTDI.FT_PARITY.FT_PARITY_NONE);  //8, 1, no parity (default)
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_PARITY;
            }
            //set flow control
            ftStatus = Device.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE, 0, 0);  //no flow control (default)
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_FLOW;
            }
            //set timeouts
            ftStatus = Device.SetTimeouts(3000, 0);    //3000ms read, infinite write
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_TIMEOUT;
            }
            return SUCCESS;
        }
    
        internal byte WriteData(string sendData)
        {
            uint byteswritten = 0;
            //write bytes to device
            ftStatus = Device.Write(sendData, sendData.Length, ref byteswritten);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return FAIL_WRITE;
            }
            return SUCCESS;
        }
    }
}
