/*
 * Declares the modal messages, yes/no questions and text input the program asks of the user, plus
 * an exception handler and an empty controller marker.
 */
using System;

namespace VELVORA.Core.Contracts
{
    public interface IUserCommunicator
    {
        void Error(string title, string message, Exception exception = null);
        void Info(string title, string message);
        void Stop(string title, string message);
        /// <summary>
        /// defaultYes makes Yes the button that Enter answers.
        /// </summary>
        bool Question(string title, string message, bool defaultYes = false);
        /// <summary>Yes = true, No = false, Cancel = null.</summary>
        bool? QuestionCancel(string title, string message);
        /// <summary>The text entered, or null when cancelled.</summary>
        string Input(string title, string message);
    }

    public interface IExceptionHandler
    {
        void HandleException(Exception ex);
    }

    public interface IControllerBase
    {
    }
}
