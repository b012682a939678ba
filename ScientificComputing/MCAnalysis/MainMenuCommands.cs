/*
 * Defines four WPF routed UI commands (help, new file, open file, save file), each with a German
 * display text and a keyboard shortcut (F1, Ctrl+N, Ctrl+O, Ctrl+S). Read-only static properties
 * expose them so menus and command bindings can refer to the same instances.
 */
using System.Windows.Input;

namespace MCAnalysis
{
    public static class MainMenuCommands
    {
        /// <summary>
        /// The null initializers on the fields below run before this body, even though they appear
        /// after it in the source, so the commands created here are not overwritten and are ready
        /// before any property is first read.
        /// </summary>
        static MainMenuCommands()
        {
            _cmdHelp = new RoutedUICommand("Hilfe anzeigen", "Cmd_Help", typeof(MainMenuCommands));
            _cmdHelp.InputGestures.Add(new KeyGesture(Key.F1));
            _cmdFileNew = new RoutedUICommand("Neue Datei", "Cmd_Neu", typeof(MainMenuCommands));
            _cmdFileNew.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            _cmdFileOpen = new RoutedUICommand("Datei öffnen", "Cmd_Open", typeof(MainMenuCommands));
            _cmdFileOpen.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            _cmdFileSave = new RoutedUICommand("Datei speichern", "Cmd_Save", typeof(MainMenuCommands));
            _cmdFileSave.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
        }

        private static RoutedUICommand _cmdHelp = null;
        private static RoutedUICommand _cmdFileNew = null;
        private static RoutedUICommand _cmdFileOpen = null;
        private static RoutedUICommand _cmdFileSave = null;

        public static RoutedUICommand cmdHelp { get { return _cmdHelp; } }
        public static RoutedUICommand cmdFileNew { get { return _cmdFileNew; } }
        public static RoutedUICommand cmdFileOpen { get { return _cmdFileOpen; } }
        public static RoutedUICommand cmdFileSave { get { return _cmdFileSave; } }
    }
}
