namespace NortaRel
{
    /// <summary>
    /// This delegate is used to transfer messages from the maim thread to the main forms GUI thread.
    /// </summary>
    /// <param name="sender">Object who calledl backevent</param>
    /// <param name="e">EventArgs with message string</param>
    public delegate void DebugPrintEventHandler(object sender, DebugPrint_EventArgs e);

    /// <summary>
    /// This delegate is used to transfer messages by the join communcation protocol.
    /// </summary>
    /// <param name="sender">Object who calledl backevent</param>
    /// <param name="e">EventArgs received message</param>
    public delegate void MessageReceivedEventHandler(object sender, MessageReceived_EventArgs e);

    /// <summary>
    /// This delegate is used to transfer messages from the TTP serial port to the main forms GUI thread.
    /// </summary>
    /// <param name="sender">Object who calledl backevent</param>
    /// <param name="e">EventArgs with message string</param>
    public delegate void TTPEventHandler(object sender, TTP_EventArgs e);
}
namespace Seldarel.USB
{
    /// <summary>
    /// This  delegate is used for calling back when a usb event occurs.
    /// </summary>
    /// <param name="sender">Object who called backevent</param>
    /// <param name="e">EventArgs with usb state and device id</param>
    public delegate void UsbDetectorEventHandler(object sender, UsbDetectorEventArgs e);
}
