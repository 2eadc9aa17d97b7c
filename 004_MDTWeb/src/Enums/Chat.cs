namespace MDTWeb.Enums
{
    /// <summary>
    /// Used to determine the type of the chatmessage
    /// </summary>
    public enum ChatMessageType
    {
        /// <summary>
        /// Sent by the driver
        /// </summary>
        SentChatMessage = 1, 
        /// <summary>
        /// Receives by the driver
        /// </summary>
        ReceivedChatMessage = 2,
        /// <summary>
        /// Receives by the driver, indicating it involves a driver message
        /// </summary>
        DriverMessage = 3,
        /// <summary>
        /// Receives by the driver, indicating it involves a driver checklist
        /// </summary>
        DriverCheckList = 4

    }

    /// <summary>
    /// Used to determine the kind of input of a message item
    /// </summary>
    public enum MessageItemType
    {
        /// <summary>
        /// Numbering starts at 1; a zero value never matches a named type.
        /// </summary>
        SingleChoice = 1,
        MultipleChoice = 2,
        NumericInput = 3,
        FreeInput = 4
    }
}
