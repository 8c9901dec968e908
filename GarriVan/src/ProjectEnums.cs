namespace GarriVan
{
    /// <summary>
    /// The indicator a project is written for; it picks the compiler. Saved in the project file.
    /// </summary>
    public enum TargetDevice
    {
        Device820,
        Device920
    }

    /// <summary>
    /// The line ending a serial port's output ends with. The generated program gets the numeric
    /// value, and the project file saves it, so the order stays.
    /// </summary>
    public enum PortTerminator
    {
        CR,
        CRLF
    }
}
