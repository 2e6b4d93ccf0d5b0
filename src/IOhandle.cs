/*
 * Saves and loads a 256-byte table as one line of comma-separated decimal values at the path given
 * to the constructor.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EscProgrammer
{
    class IOhandle
    {
        string path;

        internal IOhandle(string filestr)
        {
            path = filestr;
        }

        internal void write(byte[] data)
        {
            if (File.Exists(@path))
                File.Delete(@path);
            using TextWriter sWriter = File.CreateText(@path);
            int i;
            // The first 255 values are each followed by a comma. The last one, at index 255 (left
            // in i), is written without a comma, so the file holds exactly 255 commas. data must
            // hold at least 256 bytes.
            for (i = 0; i < 255; i++)
            {
                sWriter.Write(data[i].ToString() + ",");
            }
            sWriter.Write(data[i].ToString());
        }

        internal byte[] read()
        {
            byte[] data = new byte[256];
            char temp;
            try
            {
                using TextReader sReader = File.OpenText(@path);
                for (int i = 0; i < 256; i++)
                {
                    int value = 0;
                    string dataStr = "";
                    while ((value = sReader.Read()) != Convert.ToUInt16(','))
                    {
                        if (value == -1)
                            break;
                        temp = Convert.ToChar(value);
                        dataStr = dataStr + temp;
                    }
                    // If the file runs out early, the next token is empty and Convert.ToByte
                    // throws. The catch shows the error, and the entries read so far are returned
                    // with the rest left at zero.
                    data[i] = Convert.ToByte(dataStr);
                }
            }
            catch (Exception err)
            {
                ClsErrorLog errorLog = new("IOHandle", null, null);
                MessageBox.Show("Cannot read configuration file. \r\n\r\n" + err.Message);
            }
            return data;
        }
    }
}
