namespace ElsaviaRs485Client
{
    /// <summary>
    /// Modbus protocol of the connection, in the order of the protocol combo box
    /// (ConnectionSettings.ModbusProtocol holds the index).
    /// </summary>
    public enum ModbusProtocol
    {
        /// <summary>
        /// Values must stay 0 and 1, since they are combo box indexes.
        /// </summary>
        ModbusTCP = 0,
        ModbusRTU = 1
    }
}
