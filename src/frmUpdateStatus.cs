namespace EscProgrammer
{
    /// <summary>
    /// Tells the user that settings are being written. FrmSerialToUSB.UpdateConfiguration shows
    /// it during the write and closes it when the update ends or times out.
    /// </summary>
    class frmUpdateStatus : FrmUpdated
    {
        internal frmUpdateStatus() : base("Updating", "Updating the speed controller, please wait...")
        {
        }
    }
}
