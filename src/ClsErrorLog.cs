/*
 * Appends one diagnostic block to a text log each time the constructor runs. The block holds the
 * current time, the location string the caller passes in, and the byte arrays from an optional
 * DataHandle's configuration and an optional DataDef. printArray turns each array into one line of
 * text.
 */
using System;

namespace EscProgrammer
{
    #region Internal Class - Records Error Data To Log File

    /*
    Name: ClsErrorLog
    Main UI Function: N/A
    Output: Actual ASCII Log File
    */

    class ClsErrorLog
    {
        // Outputs Specific Data
        public ClsErrorLog(String progLocation, DataHandle dh, DataDef df = null)
        {
            // The true argument opens the file in append mode, so each logged error is added after
            // earlier ones rather than replacing them. The relative name resolves against the
            // process's current directory.
            System.IO.StreamWriter file = new System.IO.StreamWriter("BranenoErrorLog.txt", true);
            file.WriteLine("Begin Block");
            file.WriteLine("Date Time : " + DateTime.Now.ToString());
            file.WriteLine("Location : " + progLocation);
            file.WriteLine("Begin Data Block");
            file.WriteLine("Data Handle");
            // If the handle is null, only the "Data Handle" header is written, and the block's
            // begin and end markers stay intact.
            if (dh != null)
            {
                file.WriteLine(printArray(dh.DataConfig.DataByte1));
                file.WriteLine(printArray(dh.DataConfig.DataByte2));
                file.WriteLine(printArray(dh.DataConfig.DataByte3));
                file.WriteLine(printArray(dh.DataConfig.DataByte4));
                file.WriteLine(printArray(dh.DataConfig.DataByte5));
                file.WriteLine(printArray(dh.DataConfig.RawDataValues));
                file.WriteLine(printArray(dh.DataConfig.RawTempValues));
                file.WriteLine(printArray(dh.DataConfig.RawTimingValues));
                file.WriteLine(printArray(dh.DataConfig.RawExtraData));
            }
            file.WriteLine("Data");
            // Because df defaults to null, callers that omit it get an empty "Data" section.
            if (df != null)
            {
                file.WriteLine(printArray(df.DataByte1));
                file.WriteLine(printArray(df.DataByte2));
                file.WriteLine(printArray(df.DataByte3));
                file.WriteLine(printArray(df.DataByte4));
                file.WriteLine(printArray(df.DataByte5));
                file.WriteLine(printArray(df.RawDataValues));
                file.WriteLine(printArray(df.RawTempValues));
                file.WriteLine(printArray(df.RawTimingValues));
                file.WriteLine(printArray(df.RawExtraData));
            }
            file.WriteLine("End Data Block");
            file.WriteLine("End Block");
            // Flush and Close write out the buffered text and release the file before the next log
            // call opens it again.
            file.Flush();
            file.Close();
        }

        // Prepares Byte Array Into String
        private String printArray(byte[] inputArray)
        {
            String valueString = "";
            // Each byte is appended as decimal text with no separator, so the bytes {1, 23}
            // produce "123".
            foreach (byte b in inputArray)
            {
                valueString = valueString + Convert.ToString(b);
            }
            return valueString;
        }
    }

    #endregion
}
