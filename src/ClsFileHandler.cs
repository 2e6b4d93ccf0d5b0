/*
 * Writes a byte table to a text file as one decimal value per line, and reads such a file back
 * into a new 256-byte array.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EscProgrammer
{
    class ClsFileHandler
    {
        internal byte[] ReadFile(string file)
        {
            using StreamReader sr = new(file);
            string temp = "";
            byte[] arrByte = new byte[256];
            // Only the first 256 lines are read. A shorter file leaves the remaining entries at
            // zero, and a line outside 0 to 255 makes Convert.ToByte throw.
            for (int i = 0; i < 256; i++)
            {
                if (!sr.EndOfStream)
                {
                    temp = sr.ReadLine();
                    if(temp != null)
                        arrByte[i] = Convert.ToByte(temp);
                }
            }

            sr.Close();
            return arrByte;
        }

        internal void WriteFile(byte[] arrByte, string file)
        {
            StreamWriter sw = new(file);
            sw.Flush();
            foreach (byte curByte in arrByte)
            {
                sw.WriteLine(curByte.ToString());
            }
            sw.Close();

            return;
        }
    }
}
