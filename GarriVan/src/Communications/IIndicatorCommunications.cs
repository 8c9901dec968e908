using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GarriVan.Communications
{
    /// <summary>
    /// Provides a common interface for all serial port communications.
    /// </summary>
    public interface IIndicatorCommunications : IDisposable
    {
        #region Methods

        /// <summary>
        /// Opens serial port for use.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes serial port.
        /// </summary>
        void Close();

        #endregion

        #region Events

        /// <summary>
        /// Event is raised when data is transmitted on the serial port.
        /// </summary>
        event SendingEventHandler Sending;

        /// <summary>
        /// Event is raised when data is received on the serial port.
        /// </summary>
        event ReceivingEventHandler Receiving;

        #endregion

        #region Send Data Methods

        /// <summary>
        /// Sends any serial data.
        /// </summary>
        /// <param name="data">The data to send.</param>
        /// <param name="characterDelay">The character delay in milliseconds is to slow down outgoing data (generally not needed).</param>
        /// <returns>The data successfully sent.</returns>
        string SendData(string data, int characterDelay);

        /// <summary>
        /// Sends primarily indicator commands, yet also works with any serial device. Invokes Sending event.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <returns>True for success, False for failure.</returns>
        bool SendImmediateCommand(string command);

        /// <summary>
        /// Sends primarily indicator commands, yet also works with any serial device. Invokes Sending event.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <param name="characterDelay">The character delay in milliseconds is to slow down outgoing data (generally not needed).</param>
        /// <param name="responseTimeout">The amount of time to wait for a response from the indicator.</param>
        /// <param name="maxRetryCount">The maximum number of retries to attempt if the indicator does not respond in N milliseconds.</param>
        /// <returns>True for success, False for failure.</returns>
        bool SendImmediateCommand(string command, int characterDelay, TimeSpan responseTimeout, int maxRetryCount);

        /// <summary>
        /// Sends an indicator command which should have expected response containing no termination.
        /// </summary>
        /// <param name="command">The command to send to the indicator.</param>
        /// <param name="characterDelay">The character delay in milliseconds is to slow down outgoing data (generally not needed).</param>
        /// <param name="removeEcho">True to remove an echo if it is detected.</param>
        /// <param name="waitDelay">The amount of time to wait before capturing the response.</param>
        /// <returns>The non-terminated response from the indicator.</returns>
        string GetNonTerminatedData(string command, int characterDelay, bool removeEcho, TimeSpan waitDelay);

        #endregion

        #region Get Data (Convenience) Methods

        /// <summary>
        /// Sends an indicator command or any other serial device command which is expecting a non-terminated response.
        /// Overloaded method.
        /// </summary>
        /// <param name="command">The command to send to the indicator.</param>
        /// <returns>The non-terminated response from the indicator.</returns>
        string GetNonTerminatedData(string command);



        /// <summary>
        /// Gets the data from the indicator or other serial device from a terminated response.
        /// </summary>
        /// <param name="command">The command to send to the indicator.</param>
        /// <returns>The data from the indicator response, without the terminator.</returns>
        string GetTerminatedData(string command);

        /// <summary>
        /// Gets the data from the indicator or other serial device from a terminated response.
        /// </summary>
        /// <param name="command">The command to send to the indicator.</param>
        /// <param name="characterDelay">The character delay in milliseconds is to slow down outgoing data (generally not needed).</param>
        /// <param name="responseTimeout">The amount of time to wait for a response from the indicator.</param>
        /// <param name="terminators">The allowable terminators are CR, CR+NULL, LF, LF+NULL, CR+LF, and CR+LF+NULL</param>
        /// <returns>The data from the indicator response, without the terminator.</returns>
        string GetTerminatedData(string command, int characterDelay, TimeSpan responseTimeout, List<string> terminators);

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the serial port is currently open for communications.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Gets whether the serial port is in streaming communications mode.
        /// </summary>
        bool IsStreaming { get; }

        /// <summary>
        /// Gets or sets the type of encoding to translate the data.
        /// </summary>
        Encoding Encoding { get; set; }

        /// <summary>
        /// Gets whether an indicator is in setup mode.
        /// </summary>
        bool IsInSetupMode { get; }

        #endregion
    }
}
