// Stands in for Windows.System.Launcher and Windows.UI.Popups (WinRT): the phone's browser/store launch and its message box, on the console.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>
        /// In this stub it only writes the URI to the console and always reports true; WinRT's
        /// Launcher hands the URI to the app registered for it.
        /// </summary>
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            Console.WriteLine("Launcher: " + uri.OriginalString);
            return Task.FromResult(true).AsAsyncOperation();
        }
    }
}

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label) { Label = label; }
        public UICommand(string label, UICommandInvokedHandler action) { Label = label; Invoked = action; }
        public string Label { get; }
        public UICommandInvokedHandler Invoked { get; }
    }

    public sealed class MessageDialog
    {
        private readonly string _content;
        public MessageDialog(string content) { _content = content; }
        public string Title { get; set; }
        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        public IAsyncOperation<IUICommand> ShowAsync() => Show().AsAsyncOperation();

        // The user's choice is the number read from standard input; the first command when input is empty or closed.
        private async Task<IUICommand> Show()
        {
            Console.WriteLine("MessageDialog: " + Title);
            Console.WriteLine(_content);
            for (int i = 0; i < Commands.Count; i++) Console.WriteLine($"{i + 1}. {Commands[i].Label}");
            string line = await Task.Run(Console.In.ReadLine);
            if (Commands.Count == 0) return null;
            var command = int.TryParse(line, out int n) && n >= 1 && n <= Commands.Count ? Commands[n - 1] : Commands[0];
            command.Invoked?.Invoke(command);
            return command;
        }
    }
}
