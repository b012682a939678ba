/*
 * Runs the main window of a calculator for scalars, matrices, functions and vector-analysis
 * elements, all held in one shared MCAnaModel. The user types expression lines into the input box.
 * Enter evaluates the current line on a background task, adds the result to the output box and to
 * outListForFile, and stores it in the model under the name left of "=". Menu dialogs receive the
 * model's lists by reference and edit them in place; confirming one marks the data unsaved and
 * rebuilds the four data grids. Files and drag-and-drop buffers are streams of int32 tags, each
 * followed by its payload: Open replaces the data, while Load and Drop merge into it. Most
 * handlers first call questionForCancellation and stop while a task still runs, and workers return
 * their results to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Backing field of mcAnaModel. It is written only through the property, so that the global
        /// option link is updated together with the model.
        /// </summary>
        private MCAnaModel _mcAnaModel;
        /// <summary>
        /// The one model that every grid, dialog and worker of this window uses. Dialogs get its
        /// lists by reference and change them in place, so after a dialog closes the grids are
        /// simply rebuilt from the same lists.
        /// </summary>
        private MCAnaModel mcAnaModel
        {
            get { return _mcAnaModel; }
            set 
            { 
                _mcAnaModel = value;
                // Makes the options of the model just assigned the global main option element, so
                // code that calls MCOptions.getMainOptionElement(), such as the merge in Load,
                // reads the options of the model on screen; assigning null passes null on.
                MCOptions.setMainOptionElement(_mcAnaModel?.mcOptions);
            }
        }

        /// <summary>
        /// Backing field of savedFlag; the setter below must be used so the title follows the flag.
        /// </summary>
        private bool _savedFlag;
        /// <summary>
        /// True while the data matches the last successful save or open. Each assignment rebuilds
        /// the title, even when the value does not change, which is why rtbIn_TextChanged only
        /// assigns when the flag is still true.
        /// </summary>
        private bool savedFlag
        {
            set
            {
                _savedFlag = value;

                // The title is rebuilt from scratch: for unsaved data with fPath "a.mcana" it
                // becomes "MCAnalysis* - a.mcana", for saved new data just "MCAnalysis".
                this.Title = Const_defaultTitle;
                if (_savedFlag == false) { this.Title += "*"; }
                if (fPath != null) { this.Title = this.Title + " - " + fPath; }
            }
            get { return _savedFlag; }
        }

        /// <summary>
        /// Path of the file last opened or saved, or null for new data. A null path makes Save fall
        /// back to Save As and leaves the path out of the title.
        /// </summary>
        private string fPath;

        /// <summary>
        /// Both file dialogs are created once in the constructor, so their settings and last file
        /// name persist between uses.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;

        /// <summary>
        /// The list block inside the output box. rtbOut_ListAttach replaces it on every reset, and
        /// rtbOut_addLineElement appends one item per result.
        /// </summary>
        private System.Windows.Documents.List outList;
        /// <summary>
        /// The list block inside the input box; each list item is one input line. It is replaced on
        /// every rtbIn_Reset, so code holding an old reference must not keep it past a reset.
        /// </summary>
        private System.Windows.Documents.List inList;

        /// <summary>
        /// The output results as data, written to file by rtbOut_writeToFile. It has to grow
        /// together with the items shown in outList, which is why the result handler and both
        /// loaders add to it and render the same elements.
        /// </summary>
        private List<MCOutElement> outListForFile;

        /// <summary>
        /// Task that builds the integrator object once after the window has loaded.
        /// </summary>
        private Task initializingData_Task;

        /// <summary>
        /// Cursor of the input box, saved so dialogIsEnabled can put it back after an evaluation
        /// has finished.
        /// </summary>
        private Cursor orgRtbInCursor;
        /// <summary>
        /// Task of the current or last line evaluation; questionForCancellation looks at it before
        /// most user actions.
        /// </summary>
        private Task launchedActionWorker_Task;
        /// <summary>
        /// Cursor of the window, saved so dialogIsEnabled can put it back after a value update has
        /// finished.
        /// </summary>
        private Cursor orgCursor;
        /// <summary>
        /// Task of the current or last value update; questionForCancellation looks at it as well.
        /// </summary>
        private Task valueUpdateActionWorker_Task;

        /// <summary>
        /// Base text of the window title, to which savedFlag adds the unsaved star and the path.
        /// </summary>
        private const string Const_defaultTitle = "MCAnalysis";
        /// <summary>
        /// Results whose absolute value is below this count as zero in the plausibility check,
        /// which then compares the absolute size of the second value instead of the relative
        /// deviation.
        /// </summary>
        private const double Const_zero_Tolerance = 1e-15;
        /// <summary>
        /// Largest allowed deviation between the numeric result and the value of the simplified
        /// expression before a warning is raised; the conjugate-complex test uses the same bound.
        /// </summary>
        private const double Const_resultOfSimplifiedEval_diffTolerance = 0.001;
        /// <summary>
        /// At most this many names are listed in the ambiguous-name warning and in the list of
        /// elements that still refer to a coordinate system about to be deleted.
        /// </summary>
        private const int Const_maxSimilarNameListLength = 5;
        /// <summary>
        /// Start of a comment in an input line; launch_eval drops the text from this marker
        /// onwards.
        /// </summary>
        private const string Const_commentSeperatorString = "//";
        /// <summary>
        /// Only this many matrix columns are rendered into the output box; wider results are cut.
        /// </summary>
        private const int Const_maxMatrixColumnsInRtbOut = 10;
        /// <summary>
        /// At most this many differing matrix elements are listed in the plausibility warning
        /// before "..." is appended.
        /// </summary>
        private const int Const_maxMatrixElementsToShowInError = 5;
        /// <summary>
        /// Window size at construction time, used as reference in Window_SizeChanged.
        /// </summary>
        private Size startSizeMainWindow;

        /// <summary>
        /// Icon resource name; public so other windows of the application can show the same icon.
        /// </summary>
        public const string Const_MCAnaDialogIcon = "MCAna_Icon28.png";
        /// <summary>
        /// Pack URI that resolves the icon from the application's own resources.
        /// </summary>
        public const string Const_MCAnaDialogIcon_UriPath = "pack://application:,,,/" + Const_MCAnaDialogIcon;

        /// <summary>
        /// Fixed name of the drag-and-drop buffer file in the temp folder.
        /// </summary>
        private const string Const_DragAndDropTmpFileName = "kebgi4fxch2jsvbncqp9avbutx.tmp";
        /// <summary>
        /// Full path of the buffer file through which every drag from the grids passes. It is
        /// static because the static drag helpers write and read it; Window_Closing deletes it.
        /// </summary>
        private static readonly string mcAnaDragAndDropTmpFilePath = Path.GetTempPath() + Const_DragAndDropTmpFileName;


        /// <summary>
        /// Sets up the window in a fixed order: model first, then the XAML controls, then icon,
        /// title state, dialogs, the Greek symbol box, the grids and the settings controls.
        /// </summary>
        public MainWindow()
        {
            // Assigned before InitializeComponent, so handlers such as checkBoxSymbolic_Checked,
            // which write into mcAnaModel.mcSettings, already find a model if the XAML raises them
            // while loading.
            mcAnaModel = new MCAnaModel();

            InitializeComponent();

            // Fensterklasse mit Umgebung verbinden:
            Uri iconUri = new Uri(Const_MCAnaDialogIcon_UriPath, UriKind.RelativeOrAbsolute);
            // Loads the icon from the pack URI built above.
            this.Icon = BitmapFrame.Create(iconUri);

            // fPath is cleared before savedFlag is set, because the savedFlag setter reads fPath
            // when it builds the title.
            fPath = null;
            savedFlag = true;
            // Clears the coordinate-system list kept in MCVarious, which the vector-analysis
            // elements of the model are checked against when one is deleted.
            MCVarious.resetVACoordSys_List();
            // Gives the RalneMex code a fresh options object of its own as its main option
            // element.
            RalneMex.MVOptions.setMainOptionElement(new RalneMex.MVOptions());

            // All task fields start as null and are passed to MCTask.questionForCancellation in
            // that state until a task has been started.
            initializingData_Task = null;
            launchedActionWorker_Task = null;
            valueUpdateActionWorker_Task = null;

            // Both cursors are saved here, before any task can replace them with the wait cursor.
            orgRtbInCursor = rtbIn.Cursor;
            orgCursor = this.Cursor;

            // The menu takes the window background so both look the same.
            menu.Background = this.Background;

            // The open dialog accepts both the current .mcana and the older .mca extension and
            // only returns files that exist.
            openFileDialog1 = new OpenFileDialog();
            openFileDialog1.DefaultExt = ".mcana";
            openFileDialog1.Filter = "MCAnalysis-Dateien (*.mcana;*.mca)|*.mcana;*.mca|Alle Dateien (*.*)|*.*";
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.Title = "Öffnen einer Datendatei";

            // The save dialog adds .mcana when the user types no extension, rejects invalid names
            // and asks before overwriting a file.
            saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.DefaultExt = ".mcana";
            saveFileDialog1.Filter = "MCAnalysis-Dateien (*.mcana;*.mca)|*.mcana;*.mca|Alle Dateien (*.*)|*.*";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Title = "Speichern der Daten";

            // Füllen der 2 Greek-Comboboxen:
            foreach (MCExpression.MCGreekSymbolLetter greekChar in MCExpression.mcGreekSymbolArray)
            {
                // The first pass adds only small letters and the second only capitals, so
                // comboBoxGreekSymbol lists all small letters first and all capital letters after
                // them.
                if (greekChar.mcGreekLetterType == MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL)
                {
                    // The box shows each letter's entry string; transferGreekSymbol turns the
                    // selected entry string back into the symbol.
                    comboBoxGreekSymbol.Items.Add(greekChar.getEntryString());
                }
            }

            foreach (MCExpression.MCGreekSymbolLetter greekChar in MCExpression.mcGreekSymbolArray)
            {
                if (greekChar.mcGreekLetterType == MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL)
                {
                    comboBoxGreekSymbol.Items.Add(greekChar.getEntryString());
                }
            }

            // beachte Größe des Dialogfensters für Resizing
            startSizeMainWindow.Width = this.Width;
            // Height and width of the start size are stored separately into the Size struct field.
            startSizeMainWindow.Height = this.Height;

            // Stelle Datengitter mit Daten des acnientModells gegebenfalls dar:
            updateDataGrids(mcAnaModel);

            // Anzeige der Standardhinterlegung der Nutzereinstellungen an GUI ändern:
            MCSettings mcSetts = new MCSettings();
            // Shows the values of a freshly constructed MCSettings in the symbolic checkbox and
            // the digits box; this is a separate object, not the model's own mcSettings.
            updateUserSettings(mcSetts);
        }

        #region GUI_Handlers_MainWindow

        // beim Verlassen des Fensters:

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The body always returns, so the loop acts as a single test: while
            // questionForCancellation reports a running task that blocks the action, closing is
            // cancelled.
            while (questionForCancellation())
            {
                e.Cancel = true;
                return;
            }

            // Repeats as long as the data is unsaved. Yes runs Save As, and if the user then
            // cancels its file dialog the flag stays false and the question comes again; No leaves
            // the loop and closes without saving; Cancel keeps the window open.
            while (false == savedFlag)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("Daten noch nicht gesichert!\r\n\n"
                                + "Vor dem Beenden speichern?", "Exit", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    this.MenuItem_FileSaveAsClick(sender, null);
                }
                else
                {
                    if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else { break; }
                }
            }

            // Evtl. noch temporär auf dem Originalfile hinterlegte Datei löschen:
            if (File.Exists(mcAnaDragAndDropTmpFilePath))
            {
                // Removes the drag-and-drop buffer so no stale copy of dragged data stays in the
                // temp folder.
                File.Delete(mcAnaDragAndDropTmpFilePath);
            }
        }

        // beim Laden des Fensters:

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Exceptions from binding, resetting or starting the task are caught here and shown.
            try
            {
                // Datenstrukturen initialisieren:

                // Radiomenü: Button_CommandBind to keys!
                this.CommandBindings.Add(new CommandBinding(MainMenuCommands.cmdHelp, this.MenuItem_HelpHelpClick));

                // File commands are routed to the same handlers as the matching menu items, so
                // both paths behave alike.
                this.CommandBindings.Add(new CommandBinding(MainMenuCommands.cmdFileNew, this.MenuItem_FileNewClick));
                this.CommandBindings.Add(new CommandBinding(MainMenuCommands.cmdFileOpen, this.MenuItem_FileOpenClick));
                this.CommandBindings.Add(new CommandBinding(MainMenuCommands.cmdFileSave, this.MenuItem_FileSaveClick));

                // Datenfelder und Eingabefeld clearen:

                rtbOut_Reset();
                // Both boxes start with fresh documents; the input box gets one empty list item to
                // type into.
                rtbIn_Reset();
                // Set after the resets, so that the changes to the input box do not mark the new
                // window as unsaved.
                savedFlag = true;

                ///////////////////////////////////////
                // erfolgversprechende Trial&Error-Methode, um flackern des Scalars-Datagrids beim Programmstart zu vermeiden

                // Hauptvorhaben, bei dem Operationen des Hauptprogramms hintenan gestellt werden könnten:
                initializingData_Task = Task.Factory.StartNew(() => this.initializingDataActionWorker(), MCTask.cancellationToken);
                // Der Taskstart muss innerhalb einer protected-Umgebung erfolgen, damit Exceptions auf der höheren Ebene aufgefangen werden können!
                ///////////////////////////////////////
            }
            catch (Exception exc)
            {
                // Shows the exception through the shared message helper.
                showStdExceptionMessage(exc);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ratio of the new width to the start width; for example 1200 against a start width of
            // 800 gives 1.5.
            double zw = e.NewSize.Width / startSizeMainWindow.Width;
        }

        /// <summary>
        /// Runs on the background task started in Window_Loaded and creates one
        /// MCExpressionIntegration. Every exception is caught and dropped here, so a failure in
        /// this setup produces no message.
        /// </summary>
        private void initializingDataActionWorker()
        {
            try
            {
                // Integratoren initialisieren:
                MCExpressionIntegration mcExpressionIntegration = new MCExpressionIntegration();
            }
            catch { }
        }

        /// <summary>
        /// Passes the exception and an optional leading text to the shared handler in MCVarious;
        /// msgFirst defaults to an empty string.
        /// </summary>
        private static void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Maps the older .mca extension to .mcana for the save dialog: "x.mca" becomes "x.mcana",
        /// while "x.mcana" does not end in ".mca" and stays as it is. A null path stays null
        /// because of the null-conditional test.
        /// </summary>
        private string exchangeFormerToDefaultExtension(string pathStr)
        {
            // Falls die Datei noch die vorletzte Dateierweiterung (.mca) haben sollte, wird diese auf die aktuelle (.mcana) geändert:
            if (pathStr?.EndsWith(".mca") == true)
                pathStr += "na";

            // The mapped path, or the input unchanged.
            return pathStr;
        }

        /// <summary>
        /// Opens a file and replaces the current data with its content. After the running-task and
        /// unsaved-data checks, it reads tagged sections until FID_END. Any read error shows a
        /// message and returns, keeping what had already been applied.
        /// </summary>
        private void MenuItem_FileOpenClick(object sender, RoutedEventArgs e)
        {
            BinaryReader binReader = null;
            try
            {
                // The loop body returns at once, so this works as a single test of
                // questionForCancellation.
                while (this.questionForCancellation())
                    return;

                // Yes continues with the open dialog and No ends the action; the loop never runs a
                // second time.
                while (false == this.savedFlag)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show("Daten noch nicht gesichert! Fortfahren?", "Backup", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes) break;
                    else return;
                }

                if (openFileDialog1.ShowDialog() == true)
                {
                    // The chosen path is kept aside and only copied to fPath once the model
                    // section has been read.
                    string openedPath = openFileDialog1.FileName;

                    // The BinaryReader wraps this stream, and closing the reader in the finally
                    // block also closes the file.
                    FileStream fStream = new FileStream(openedPath, FileMode.OpenOrCreate, FileAccess.Read);
                    binReader = new BinaryReader(fStream);

                    // The file is read into a separate model first, so the current model stays in
                    // place until the model section has been read without error.
                    MCAnaModel mcAnaModelReadIn = new MCAnaModel();
                    // The coordinate-system list is cleared before any section is read, so it is
                    // already empty if reading stops later with an error.
                    MCVarious.resetVACoordSys_List();

                    // An empty file is not parsed at all and leaves model, boxes, path and
                    // savedFlag as they were.
                    if (fStream.Length > 0)
                    {
                        // Every section starts with an int32 tag. After each section the loop
                        // reads the next tag, until FID_END; MenuItem_FileSaveClick writes them in
                        // the order file version, code version, model, input, output.
                        MCAnalysisFileFid actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                        while (actFid != MCAnalysisFileFid.FID_END)
                        {
                            switch (actFid)
                            {
                                case MCAnalysisFileFid.FID_END:
                                    break;

                                // The file-format version must parse, belong to this application
                                // and not be newer than
                                // MCUpwardPortables.mcVersionNumber_currentFileFormat; each
                                // failure stops reading with its own message.
                                case MCAnalysisFileFid.FID_MCANA_FILE_VERSION:
                                    MCVersionNumber mcRead_mcVerNbr_FileFormat = new MCVersionNumber();
                                    if (!mcRead_mcVerNbr_FileFormat.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    if (!mcRead_mcVerNbr_FileFormat.isThisApplication())
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDie Datei ist nicht für diese Anwendung!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    // VersionCompare greater than zero means the file's format is
                                    // newer than the current one, so the file is refused and the
                                    // message names the version the file needs.
                                    if (MCVersionNumber.VersionCompare(mcRead_mcVerNbr_FileFormat, MCUpwardPortables.mcVersionNumber_currentFileFormat) > 0)
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDas Dateiformat ist von einer neueren, höheren Version und kann nicht eingelesen werden."
                                            + " Installieren Sie zuerst eine neuere Version von MCAnalysis, mindestens aber " + mcRead_mcVerNbr_FileFormat.getVersionString() + ", um diese Datei lesen zu können."
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Information);
                                        return;
                                    }

                                    break;

                                // The code version is read so the stream moves past it; its value
                                // is not checked.
                                case MCAnalysisFileFid.FID_MCANA_CODE_VERSION:
                                    MCVersionNumber mcRead_mcVerNbr_Code = new MCVersionNumber();
                                    if (!mcRead_mcVerNbr_Code.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }

                                    break;

                                // Model section: read into the separate model first, and only
                                // adopted once it was read without error.
                                case MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL:
                                    if (!mcAnaModelReadIn.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }

                                    // bisherige Daten verwerfen und acnaMod neu instantiieren!
                                    mcAnaModel = mcAnaModelReadIn;
                                    // The path is set here, but the title only shows it once
                                    // savedFlag is assigned at the end.
                                    fPath = openedPath;

                                    // Konsistenzcheck:
                                    if (!this.mcAnaModel.resolveConsistency(out string[] _, out string excStr_cnst))
                                    {
                                        System.Windows.MessageBox.Show(excStr_cnst + "\r\n\nEine nochmalige Überprüfung kann im Menüordner 'Datei'->'Konsistenz-Überprüfung' vorgenommen werden."
                                            , "Fehler in der Datenintegrität!"
                                            , MessageBoxButton.OK, MessageBoxImage.Warning);
                                    }

                                    // Stelle Datengitter mit Daten des acnientModells gegebenfalls dar:
                                    updateDataGrids(mcAnaModel);
                                    updateUserSettings(mcAnaModel.mcSettings);
                                    break;

                                // Input section: the input box is reset and then filled with the
                                // stored lines.
                                case MCAnalysisFileFid.FID_MCANA_INPUT_RTB:
                                    // clearen, damit eingelesen werden kann:
                                    rtbIn_Reset();
                                    // rtbIn_Reset leaves one empty item; removing it makes the
                                    // first stored line the first line of the box instead of a
                                    // blank one.
                                    inList.ListItems.Clear();

                                    // Each stored line is appended as its own list item by
                                    // rtbIn_readFromFile.
                                    if (!this.rtbIn_readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\nEingabeinhalte konnten nicht gelesen werden"
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    // Scrolls to the last loaded input line.
                                    this.rtbIn.ScrollToEnd();
                                    break;

                                // Output section: rtbOut_Reset also replaces outListForFile, so
                                // after reading it holds exactly the file's elements, which are
                                // then rendered one by one.
                                case MCAnalysisFileFid.FID_MCANA_OUTPUT_RTB:
                                    // clearen, damit eingelesen werden kann:
                                    rtbOut_Reset();

                                    if (!this.rtbOut_readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\nAusgabeinhalte konnten nicht gelesen werden"
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    // Renders every element read, keeping the display in step with
                                    // outListForFile.
                                    foreach (MCOutElement mcOutElement in outListForFile)
                                    {
                                        this.rtbOut_addLineElement(mcOutElement);
                                    }
                                    this.scrView_rtbOut.ScrollToEnd();
                                    break;

                                // An unknown tag means the rest of the stream cannot be parsed, so
                                // reading stops.
                                default:
                                    System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\nUnbekanntes Datenelement!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return;
                            }

                            actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                        }
                        // Marked as saved only after FID_END was reached; every early return on
                        // error skips this.
                        this.savedFlag = true;
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
            finally
            {
                // The finally block also runs on the early returns inside the switch, so the file
                // is closed on every path.
                if (binReader != null) binReader.Close();
                binReader = null;
            }
        }

        /// <summary>
        /// Asks for a file name, preset with the current path (with .mca mapped to .mcana), and
        /// then saves through MenuItem_FileSaveClick. Cancelling the dialog changes nothing.
        /// </summary>
        private void MenuItem_FileSaveAsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blocked while questionForCancellation reports a running task that stops the
                // action.
                if (this.questionForCancellation())
                    return;

                saveFileDialog1.FileName = exchangeFormerToDefaultExtension(fPath);
                if (saveFileDialog1.ShowDialog() == true)
                {
                    // fPath is set before calling Save, so Save takes its fPath != null branch and
                    // does not call back here.
                    fPath = saveFileDialog1.FileName;
                    this.MenuItem_FileSaveClick(sender, e);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Discards the current data: clears and replaces the model, resets the coordinate-system
        /// list and both boxes, and shows the empty state.
        /// </summary>
        private void MenuItem_FileNewClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blocked while a running task stops the action.
                if (this.questionForCancellation())
                    return;

                // Yes continues and No ends the action; the loop never runs twice.
                while (false == this.savedFlag)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show("Datei noch nicht gesichert! Fortfahren?", "Backup", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes) break;
                    else return;
                }

                // clearen, damit neue Daten generiert werden können:
                mcAnaModel.Clear();

                // lists and model anlegen:
                mcAnaModel = new MCAnaModel();
                // Coordinate systems from the previous data are dropped with the model.
                MCVarious.resetVACoordSys_List();

                // Rtb-Felder clearen, die evtl. auf Platte gespeicherte vorherige Daten enthalten:
                rtbIn_Reset();
                // The output reset also empties outListForFile, so nothing from the old data is
                // saved later.
                rtbOut_Reset();

                // fPath auf null setzen etc...:
                fPath = null;
                // Path cleared first, so the title shows neither a path nor the unsaved star.
                savedFlag = true;

                // alle Datenfelder-GUI überschreiben, um die default-Ansichten zu erlangen:
                updateDataGrids(mcAnaModel);
                // Grids and settings controls show the defaults of the new model.
                updateUserSettings(mcAnaModel.mcSettings);
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }

        }

        /// <summary>
        /// Saves to fPath as a tagged stream: file version, code version, model, input lines,
        /// output elements, then FID_END. Without a path it hands over to Save As, which comes back
        /// here with one.
        /// </summary>
        private void MenuItem_FileSaveClick(object sender, RoutedEventArgs e)
        {
            if (fPath != null)
            {
                BinaryWriter binWriter = null;
                try
                {
                    // Blocked while a running task stops the action, before the file is touched.
                    if (this.questionForCancellation())
                        return;

                    // FileMode.Create overwrites an existing file from the start.
                    FileStream binFile = new FileStream(fPath, FileMode.Create, FileAccess.Write);
                    binWriter = new BinaryWriter(binFile);

                    // VersionFileFormat
                    binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_FILE_VERSION);
                    MCUpwardPortables.mcVersionNumber_currentFileFormat.writeToFile(binWriter);
                    // VersionCode
                    binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_CODE_VERSION);
                    MCUpwardPortables.mcVersionNumber_currentCode.writeToFile(binWriter);
                    // Daten
                    binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL);
                    // The model writes its own section; the input and output boxes follow with
                    // their own sub-tags.
                    this.mcAnaModel.writeToFile(binWriter);
                    // Eingabe-Rohdaten RTF
                    binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_INPUT_RTB);
                    rtbIn_writeToFile(binWriter);
                    // Ausgabe-Rohdaten RTF
                    binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_OUTPUT_RTB);
                    rtbOut_writeToFile(binWriter);
                    //End
                    binWriter.Write((int)MCAnalysisFileFid.FID_END);
                    binWriter.Flush();

                    // Set only after every section has been written and flushed; an exception
                    // skips it and leaves the data marked unsaved.
                    savedFlag = true;
                }
                catch (Exception exception)
                {
                    showStdExceptionMessage(exception);
                }
                finally
                {
                    // The writer is closed in the finally block, which also closes the file
                    // stream.
                    if (binWriter != null) binWriter.Close();
                    binWriter = null;
                }
            }
            else
            {
                // No path known yet: Save As asks for one and then calls this method again.
                MenuItem_FileSaveAsClick(sender, e);
            }
        }

        /// <summary>
        /// Loads a file into the current data instead of replacing it. Unlike Open it neither asks
        /// about unsaved data nor clears the coordinate-system list, keeps fPath, merges the model
        /// with AddAndMerge, appends input and output lines and leaves the data marked unsaved.
        /// </summary>
        private void MenuItem_FileLoadClick(object sender, RoutedEventArgs e)
        {
            BinaryReader binReader = null;
            try
            {
                // The loop body returns at once, so this is a single test of
                // questionForCancellation.
                while (this.questionForCancellation())
                    return;

                if (openFileDialog1.ShowDialog() == true)
                {
                    FileStream fStream = new FileStream(openFileDialog1.FileName, FileMode.OpenOrCreate, FileAccess.Read);
                    binReader = new BinaryReader(fStream);

                    // The file's model is read separately and then merged into the current one.
                    MCAnaModel mcAnaModelReadIn = new MCAnaModel();
                    
                    // An empty file is not parsed and changes nothing.
                    if (fStream.Length > 0)
                    {
                        MCAnalysisFileFid actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                        while (actFid != MCAnalysisFileFid.FID_END)
                        {
                            switch (actFid)
                            {
                                case MCAnalysisFileFid.FID_END:
                                    break;

                                // Same version checks as in Open: must parse, belong to this
                                // application and not be newer than the current file format.
                                case MCAnalysisFileFid.FID_MCANA_FILE_VERSION:
                                    MCVersionNumber mcRead_mcVerNbr_FileFormat = new MCVersionNumber();
                                    if (!mcRead_mcVerNbr_FileFormat.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    if (!mcRead_mcVerNbr_FileFormat.isThisApplication())
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDie Datei ist nicht für diese Anwendung!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    if (MCVersionNumber.VersionCompare(mcRead_mcVerNbr_FileFormat, MCUpwardPortables.mcVersionNumber_currentFileFormat) > 0)
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDas Dateiformat ist von einer neueren, höheren Version und kann nicht eingelesen werden."
                                            + " Installieren Sie zuerst eine neuere Version von MCAnalysis, mindestens aber " + mcRead_mcVerNbr_FileFormat.getVersionString() + ", um diese Datei lesen zu können."
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Information);
                                        return;
                                    }

                                    break;

                                // The code version is read to move past it; its value is not
                                // checked.
                                case MCAnalysisFileFid.FID_MCANA_CODE_VERSION:
                                    MCVersionNumber mcRead_mcVerNbr_Code = new MCVersionNumber();
                                    if (!mcRead_mcVerNbr_Code.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }

                                    break;

                                case MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL:
                                    if (!mcAnaModelReadIn.readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }

                                    // Evtl. vorhandene, bisherige Daten mit neuen Daten amalgamieren:
                                    if (!mcAnaModel.AddAndMerge(mcAnaModelReadIn, MCOptions.getMainOptionElement().replaceElementsAtLoad))
                                    {
                                        System.Windows.MessageBox.Show("Fehler bei der Datenfusion der geladenen Daten mit den vorherigen Daten!\r\nEs sind Datenfehler bei der Zuordnung von Koordinatensystemen der Vektoranalysis aufgetreten!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    }

                                    // Konsistenzcheck:
                                    if (!this.mcAnaModel.resolveConsistency(out string[] _, out string excStr_cnst))
                                    {
                                        System.Windows.MessageBox.Show(excStr_cnst + "\r\n\nEine nochmalige Überprüfung kann im Menüordner 'Datei'->'Konsistenz-Überprüfung' vorgenommen werden."
                                            , "Fehler in der Datenintegrität!"
                                            , MessageBoxButton.OK, MessageBoxImage.Warning);
                                    }

                                    // Stelle Datengitter mit Daten des acnMod gegebenfalls dar:
                                    updateDataGrids(mcAnaModel);
                                    // Grids and settings controls show the merged data.
                                    updateUserSettings(mcAnaModel.mcSettings);

                                    // The merged data matches no file on disk, so it is marked
                                    // unsaved.
                                    savedFlag = false;
                                    break;

                                case MCAnalysisFileFid.FID_MCANA_INPUT_RTB:
                                    // Eventuell leeren Paragraph am Ende der EingabeList löschen, damit die Eingabeinhalte direkt anschließen:
                                    if (inList.ListItems.Count > 0)
                                    {
                                        ListItem lItem = inList.ListItems.LastListItem;
                                        if (string.IsNullOrWhiteSpace(new TextRange(lItem.ContentStart, lItem.ContentEnd).Text))
                                            inList.ListItems.Remove(lItem);
                                    }
                                    // The loaded lines are appended after the existing input.
                                    if (!rtbIn_readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\nEingabeinhalte konnten nicht geladen werden"
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    this.rtbIn.ScrollToEnd();
                                    break;

                                case MCAnalysisFileFid.FID_MCANA_OUTPUT_RTB:
                                    // rtbOut_readFromFile appends to outListForFile, so only the
                                    // entries from this index on are new and rendered; with 4
                                    // existing entries and 3 in the file, indices 4 to 6 are
                                    // drawn.
                                    int oldOutListCount = outListForFile.Count;
                                    if (!rtbOut_readFromFile(binReader))
                                    {
                                        System.Windows.MessageBox.Show("Fehler beim Lesen der Datei!\r\nAusgabeinhalte konnten nicht geladen werden"
                                                        , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    for (int ii = oldOutListCount; ii < outListForFile.Count; ii++)
                                    {
                                        rtbOut_addLineElement(outListForFile[ii]);
                                    }
                                    this.scrView_rtbOut.ScrollToEnd();
                                    break;

                                default:
                                    // An unknown tag stops loading, as the rest of the stream
                                    // cannot be parsed.
                                    System.Windows.MessageBox.Show("Fehler beim Laden der Datei!\r\nUnbekanntes Datenelement!"
                                                    , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return;
                            }

                            actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
            finally
            {
                // The reader is closed on every path, including the early returns.
                if (binReader != null) binReader.Close();
                binReader = null;
            }

        }

        /// <summary>
        /// Opens the options dialog on the model's own mcOptions object, which it changes in place;
        /// OK marks the data unsaved and rebuilds the grids.
        /// </summary>
        private void MenuItem_FileOptionsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                MCWindowFileOptions dlg = new MCWindowFileOptions(this.mcAnaModel.mcOptions);
                if (dlg.ShowDialog() == true)
                {
                    savedFlag = false;
                    this.updateDataGrids(this.mcAnaModel);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Runs the model's consistencyCheck and only reports the result; the data is not changed,
        /// so savedFlag stays as it is.
        /// </summary>
        private void MenuItem_FileConsistencyCheckClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // The out parameter with the problem list is discarded; only the message text is
                // shown.
                if (false == mcAnaModel.consistencyCheck(out string[] _, out string excStr_cnst))
                {
                    System.Windows.MessageBox.Show(excStr_cnst, "Fehler in der Datenintegrität!"
                        , MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    System.Windows.MessageBox.Show("Die Datenlisten wurden überprüft. Es wurden keine kritisch rekursiven Abhängigkeiten gefunden!"
                        , "Nachricht:"
                        , MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        private void MenuItem_FileExitClick(object sender, RoutedEventArgs e)
        {
            // Close raises Window_Closing, which deals with running tasks and unsaved data.
            this.Close();
        }

        /// <summary>
        /// Edit menu. The two export items save a box's text straight away through rtb_Export and
        /// leave dlg null; the matrix export, dataset export and matrix import items open dialogs
        /// on the model's lists.
        /// </summary>
        private void MenuItem_Edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;
                // The menu item is identified by comparing sender with the named items by
                // reference.
                if (sender == menuItemEditExportOutWindow)
                {
                    this.rtb_Export(this.rtbOut);
                }
                else if (sender == menuItemEditExportInWindow)
                {
                    this.rtb_Export(this.rtbIn);
                }
                else if (sender == menuItemEditExportMatrix)
                {
                    dlg = new MCWindowEditMatrixExport(mcAnaModel.mcScalarList, mcAnaModel.mcMatList, mcAnaModel.mcFctList);
                }
                else if (sender == menuItemEditExportDataset)
                {
                    dlg = new MCWindowEditDatasetExport(mcAnaModel);
                }
                else if (sender == menuItemEditImportMatrix)
                {
                    dlg = new MCWindowEditMatrixImport(mcAnaModel.mcScalarList, mcAnaModel.mcMatList, mcAnaModel.mcFctList);
                }

                // For the two box exports dlg stays null, so nothing follows them.
                if (dlg != null)
                {
                    // Only OK marks the data unsaved and rebuilds the grids, which also repeats
                    // the ambiguous-name check.
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Definition menu: each item opens the matching definition dialog on the model's lists. An
        /// empty initial name makes these dialogs start without a preselected element.
        /// </summary>
        private void MenuItem_Def_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemDefScalar)
                {
                    dlg = new MCWindowDefScalarOverview(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }
                else if (sender == this.menuItemDefVecMat)
                {
                    dlg = new MCWindowDefMatrixOverview(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }
                else if (sender == this.menuItemDefFunction)
                {
                    dlg = new MCWindowDefFct(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, string.Empty);
                }
                else if (sender == this.menuItemDefDataset)
                {
                    // The dataset item opens the same dataset dialog as the Edit menu's dataset
                    // export.
                    dlg = new MCWindowEditDatasetExport(mcAnaModel);
                }
                else if (sender == this.menuItemDefVACoordSys)
                {
                    dlg = new MCWindowVADefCoordSys(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, string.Empty);
                }
                else if (sender == this.menuItemDefVAPosVector)
                {
                    dlg = new MCWindowVADefPosVector(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, string.Empty);
                }
                else if (sender == this.menuItemDefVAScalarField)
                {
                    dlg = new MCWindowVADefScalarField(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, string.Empty);
                }
                else if (sender == this.menuItemDefVAVectorField)
                {
                    dlg = new MCWindowVADefVectorField(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, string.Empty);
                }
                else if (sender == this.menuItemDefValueGuideline)
                {
                    dlg = new MCWindowDefValueGuideline(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }

                // Same ending for every dialog: OK marks the data unsaved and refreshes all grids.
                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Solving menu: a linear system dialog or an equation dialog on the model's lists; OK
        /// marks the data unsaved and refreshes the grids.
        /// </summary>
        private void MenuItem_OpSolve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemOpSolveAxB)
                {
                    dlg = new MCWindowOpSolveAxb(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpSolveEquation)
                {
                    dlg = new MCWindowOpSolveEquation(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }

                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// 3D vector menu: each item opens a vector operation dialog on the model's lists; OK marks
        /// the data unsaved and refreshes the grids.
        /// </summary>
        private void MenuItem_Op3DVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemOp3dVectorTransposed)
                {
                    dlg = new MCWindowOp3DVectorTransposed(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOp3dVectorBasics)
                {
                    dlg = new MCWindowOp3DVectorOps(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOp3dVectorLen)
                {
                    dlg = new MCWindowOp3DVectorLen(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOp3dVectorSpatLinKombi)
                {
                    dlg = new MCWindowOp3DVectorSpatLinKombi(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }

                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Matrix menu: inverse, pseudo-inverse, LU, determinant, eigenvalues, transpose and basic
        /// operations, each as a dialog on the model's lists with the same OK handling.
        /// </summary>
        private void MenuItem_OpMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemOpMatrixInverse)
                {
                    dlg = new MCWindowOpMatrixInverse(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixPseudoInv)
                {
                    dlg = new MCWindowOpMatrixPseudoInverse(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixLU)
                {
                    dlg = new MCWindowOpMatrixLU(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixDet)
                {
                    dlg = new MCWindowOpMatrixDet(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixEigenvalues)
                {
                    dlg = new MCWindowOpMatrixEigenvalues(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixTransposed)
                {
                    dlg = new MCWindowOpMatrixTransposed(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpMatrixBasics)
                {
                    dlg = new MCWindowOpMatrixBasics(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }

                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Function menu: differentiation, integration, zero search, polynomial division and the
        /// partial-fraction dialog, each working on the model's lists with the same OK handling.
        /// </summary>
        private void MenuItem_OpFunctions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemOpFctDiff)
                {
                    dlg = new MCWindowOpFctDiff(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpFctInt)
                {
                    dlg = new MCWindowOpFctInt(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpFctNullstellen)
                {
                    dlg = new MCWindowOpFctNullstellen(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpFctPolDiv)
                {
                    dlg = new MCWindowOpFctPolDiv(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }
                else if (sender == this.menuItemOpFctPbz)
                {
                    dlg = new MCWindowOpFctPbz(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                }

                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Vector-analysis menu: space curve and the nabla and integral dialogs additionally
        /// receive the list of vector-analysis elements; OK marks the data unsaved and refreshes
        /// the grids.
        /// </summary>
        private void MenuItem_OpVA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                Window dlg = null;

                if (sender == this.menuItemOpVASpaceCurve)
                {
                    dlg = new MCWindowVAOpSpaceCurve(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, string.Empty);
                }
                else if (sender == this.menuItemOpVAGradDivRot)
                {
                    dlg = new MCWindowVAOpBasicNabla(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }
                else if (sender == this.menuItemOpVACurveInt)
                {
                    dlg = new MCWindowVAOpBasicCurveIntegral(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }
                else if (sender == this.menuItemOpVASurfaceInt)
                {
                    dlg = new MCWindowVAOpBasicSurfaceIntegral(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }
                else if (sender == this.menuItemOpVAVolumeInt)
                {
                    dlg = new MCWindowVAOpBasicVolumeIntegral(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList);
                }

                if (dlg != null)
                {
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }


        /// <summary>
        /// Opens the help file through the Windows Forms help API without an owner control; unlike
        /// most handlers it is not blocked by a running task.
        /// </summary>
        private void MenuItem_HelpHelpClick(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm");
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Shows the About dialog; its result is ignored.
        /// </summary>
        private void MenuItem_HelpAboutClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                MCWindowHelpAbout dlg = new MCWindowHelpAbout();
                dlg.ShowDialog();
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Starts a value update over the model's four lists on a background task and returns at
        /// once; the result is shown later by showValueUpdateActionWorkerResult.
        /// </summary>
        private void MenuItem_OpValueUpdateClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // Marked unsaved before the task starts, since the update changes the model's
                // values in place.
                savedFlag = false;

                // The passed object carries the four lists to the worker and the return code and
                // message back.
                MCVarious.MCValueUpdateObjPassed mcObjPassed = new MCVarious.MCValueUpdateObjPassed();
                mcObjPassed.mcScalarList = this.mcAnaModel.mcScalarList;
                mcObjPassed.mcMatList = this.mcAnaModel.mcMatList;
                mcObjPassed.mcFctList = this.mcAnaModel.mcFctList;
                mcObjPassed.mcVAElementList = this.mcAnaModel.mcVAElementList;

                // Sets the wait cursor and resets MCTask's cancellation source before the task is
                // started, so the token read on the next line belongs to a fresh source.
                this.dialogIsEnabled(false, MCTaskTypeInUse.VALUE_UPDATE);
                valueUpdateActionWorker_Task = Task.Factory.StartNew(() => this.valueUpdateActionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exception)
            {
                // If starting fails the cursor is restored, since no worker will do it.
                this.dialogIsEnabled(true, MCTaskTypeInUse.VALUE_UPDATE);
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Delegate type used to run the result handler on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void showUpdateActionWorkerResultDelegate(MCVarious.MCValueUpdateObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread. It restores the window cursor, which also resets the cancellation
        /// source, reports the outcome according to rc and finally rebuilds the grids from the
        /// updated lists.
        /// </summary>
        private void showValueUpdateActionWorkerResult(MCVarious.MCValueUpdateObjPassed mcObjPassed)
        {
            try
            {
                this.dialogIsEnabled(true, MCTaskTypeInUse.VALUE_UPDATE);

                MCVarious.MCValueUpdateObjPassed.RCCode mcUpdateResult = mcObjPassed.rc;
                // EXCEPTION shows the code and the message; NO_ERROR shows the worker's message as
                // information; every other code is shown as an error.
                if (mcUpdateResult == MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION)
                {
                    System.Windows.MessageBox.Show("Exception im Werte-Update aufgetreten!\r\nrc=[" + mcUpdateResult.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler");
                }
                else if (mcUpdateResult == MCVarious.MCValueUpdateObjPassed.RCCode.NO_ERROR)
                {
                    System.Windows.MessageBox.Show(mcObjPassed.excStr, "Nachricht:", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (mcUpdateResult == MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER)
                {
                    System.Windows.MessageBox.Show("Fehler im Werte-Update aufgetreten!\r\n\nrc=[" + mcUpdateResult.ToString() + "]\r\n"
                        , "Fehler", MessageBoxButton.OKCancel);
                }
                else
                {
                    System.Windows.MessageBox.Show("Fehler im Werte-Update aufgetreten!\r\nrc=[" + mcUpdateResult.ToString() + "]\r\n" + mcObjPassed.excStr
                        , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                }

                // The grids are rebuilt whatever the outcome, since a partial update may already
                // have changed values.
                this.updateDataGrids(this.mcAnaModel);
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Runs on the background task. Exceptions are turned into a return code: CANCELLED_BY_USER
        /// for an operation-cancelled exception, EXCEPTION for anything else.
        /// </summary>
        private void valueUpdateActionWorker(object obj_para)
        {
            MCVarious.MCValueUpdateObjPassed mcObjPassed = (MCVarious.MCValueUpdateObjPassed)obj_para;
            try
            {
                MCVarious.valueUpdate(mcObjPassed);
            }
            catch (Exception exc)
            {
                mcObjPassed.excStr = "Unerwartete Exception:\r\n\n" + exc.Message;
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER : MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION;
            }
            // Dispatcher.Invoke is synchronous, so this task waits until the UI thread has shown
            // the result.
            Dispatcher.Invoke(new showUpdateActionWorkerResultDelegate(showValueUpdateActionWorkerResult), mcObjPassed);
        }

        #endregion

        #region GUI_Handlers_InOutRtb_Records

        // Button-Reset_In-Aktion im Radiomenü:
        private void buttonResetIn_Click(object sender, RoutedEventArgs e)
        {
            // Blocked while a running task stops the action; otherwise the input box is replaced
            // by an empty document with one blank line.
            try
            {
                if (this.questionForCancellation())
                    return;

                rtbIn_Reset();
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        // Button-Reset_Out-Aktion im Radiomenü:
        private void buttonResetOut_Click(object sender, RoutedEventArgs e)
        {
            // Blocked while a running task stops the action; otherwise the output box and
            // outListForFile are cleared, so a later save holds no output lines.
            try
            {
                if (this.questionForCancellation())
                    return;

                rtbOut_Reset();
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        private void comboBoxGreekSymbol_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.transferGreekSymbol();
        }

        private void comboBoxGreekSymbol_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.transferGreekSymbol();
        }

        /// <summary>
        /// Inserts the selected Greek symbol at the end of the input box's selection. It runs on
        /// each selection change and on double-click, so double-clicking the entry already selected
        /// inserts it again.
        /// </summary>
        private void transferGreekSymbol()
        {
            try
            {
                // No selected entry means nothing is inserted.
                if (comboBoxGreekSymbol.SelectedItem != null)
                {
                    // The shown entry string is turned back into the symbol, which is inserted
                    // into the current run at the end of the selection.
                    this.rtbIn.Selection.End.InsertTextInRun(MCExpression.MCGreekSymbolLetter.getSymbolFromEntryString((comboBoxGreekSymbol.SelectedItem).ToString()));
                    // Cursor ans Textende setzen
                    EditingCommands.MoveRightByCharacter.Execute(null, rtbIn);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        #endregion

        #region GUI_Handlers_ShowData

        private void checkBoxSymbolic_Checked(object sender, RoutedEventArgs e)
        {
            // Writes straight into the current model's settings; this does not mark the data
            // unsaved.
            this.mcAnaModel.mcSettings.symbolic = (checkBoxSymbolic.IsChecked == true);
        }

        private void numericUpDownDigits_ValueChanged(object sender, EventArgs e)
        {
            // The value is cast to int, so a fractional value is truncated.
            this.mcAnaModel.mcSettings.digits = (int)numericUpDownDigits.Value;
        }

        /// <summary>
        /// Shows the given settings in the symbolic checkbox and the digits box.
        /// </summary>
        private void updateUserSettings(MCSettings mcSettings)
        {
            checkBoxSymbolic.IsChecked = mcSettings.symbolic;
            numericUpDownDigits.Value = mcSettings.digits;
        }

        /// <summary>
        /// Row type of the scalar grid, holding display strings only; handlers find the real
        /// element in the model again by name.
        /// </summary>
        private class MCMainWindowScalarDataGridItem
        {
            public string name { get; set; }
            public string valueStr { get; set; }
            public MCMainWindowScalarDataGridItem()
            {
                this.name = string.Empty;
                this.valueStr = string.Empty;
            }
        }

        /// <summary>
        /// Row type of the matrix grid: name, dimension text and value-type text.
        /// </summary>
        private class MCMainWindowMatrixDataGridItem
        {
            public string name { get; set; }
            public string dim { get; set; }
            public string type { get; set; }

            public MCMainWindowMatrixDataGridItem()
            {
                this.name = string.Empty;
                this.dim = string.Empty;
                this.type = string.Empty;
            }
        }

        /// <summary>
        /// Row type of the function grid: name and the target the function writes to.
        /// </summary>
        private class MCMainWindowFctDataGridItem
        {
            public string name { get; set; }
            public string target { get; set; }

            public MCMainWindowFctDataGridItem()
            {
                this.name = string.Empty;
                this.target = string.Empty;
            }
        }

        /// <summary>
        /// Row type of the vector-analysis grid: name and type text.
        /// </summary>
        private class MCMainWindowVAElementDataGridItem
        {
            public string name { get; set; }
            public string type { get; set; }

            public MCMainWindowVAElementDataGridItem()
            {
                this.name = string.Empty;
                this.type = string.Empty;
            }
        }

        /// <summary>
        /// Builds a new row list and replaces ItemsSource, so the grid shows the list as it is at
        /// this call. The extra empty row at the end has an empty name, which makes the edit
        /// handlers open the dialog for a new element.
        /// </summary>
        private void updateDataGrid_Scalar(List<MCScalar> pOSL)
        {
            List<MCMainWindowScalarDataGridItem> pOD_Scalar = new List<MCMainWindowScalarDataGridItem>();
            pOD_Scalar.Clear();

            foreach (MCScalar mcS in pOSL)
            {
                MCMainWindowScalarDataGridItem fill_pOD_Scalar = new MCMainWindowScalarDataGridItem();
                fill_pOD_Scalar.name = mcS.name;
                // The value is formatted at display precision.
                fill_pOD_Scalar.valueStr = mcS.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                pOD_Scalar.Add(fill_pOD_Scalar);
            }

            MCMainWindowScalarDataGridItem _pOD_Scalar = new MCMainWindowScalarDataGridItem();
            // The trailing blank row for defining a new scalar.
            pOD_Scalar.Add(_pOD_Scalar);
            // Überschreiben des Datenreferenzzeigers mit neuer Datenreferenz:
            dataGridMCScalars.ItemsSource = pOD_Scalar;

            // Column widths are reset to Auto so they fit the new content.
            dataGridScalarColScalar.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
            dataGridScalarColValue.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
        }

        /// <summary>
        /// Same pattern as the scalar grid: one row per matrix with dimension and value type, plus
        /// a blank last row.
        /// </summary>
        private void updateDataGrid_Matrix(List<MCMat> pOML)
        {
            List<MCMainWindowMatrixDataGridItem> pOD_Matrix = new List<MCMainWindowMatrixDataGridItem>();
            pOD_Matrix.Clear();

            foreach (MCMat mcM in pOML)
            {
                MCMainWindowMatrixDataGridItem fill_pOD_Matrix = new MCMainWindowMatrixDataGridItem();
                fill_pOD_Matrix.name = mcM.name;
                // Dimension text such as "(3x1)"; a 3D vector gets a star, as in "(3x1)*".
                fill_pOD_Matrix.dim = "(" + mcM.rows.ToString() + "x" + mcM.columns.ToString() + ")";
                if (mcM.is3dVector) fill_pOD_Matrix.dim += "*";
                // Value types not listed here leave the type column empty.
                switch (mcM.getMatrixType())
                {
                    case MCMat.MCMatValueType.REAL:
                        fill_pOD_Matrix.type = "reell";
                        break;
                    case MCMat.MCMatValueType.COMPLEX:
                        fill_pOD_Matrix.type = "komplex";
                        break;
                    case MCMat.MCMatValueType.DRAFT:
                        fill_pOD_Matrix.type = "Entwurf";
                        break;
                }
                pOD_Matrix.Add(fill_pOD_Matrix);
            }

            MCMainWindowMatrixDataGridItem _pOD_Matrix = new MCMainWindowMatrixDataGridItem();
            pOD_Matrix.Add(_pOD_Matrix);
            // Überschreiben des Datenreferenzzeigers mit neuer Datenreferenz:
            dataGridMCMats.ItemsSource = pOD_Matrix;

            dataGridMatrixColMatrix.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
            dataGridMatrixColDim.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
            dataGridMatrixColType.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
        }

        /// <summary>
        /// Same pattern for functions: one row per function plus a blank last row.
        /// </summary>
        private void updateDataGrid_Fct(List<MCFct> pOFL)
        {
            List<MCMainWindowFctDataGridItem> pOD_Fct = new List<MCMainWindowFctDataGridItem>();
            pOD_Fct.Clear();

            foreach (MCFct mcF in pOFL)
            {
                MCMainWindowFctDataGridItem fill_pOD_Fct = new MCMainWindowFctDataGridItem();
                fill_pOD_Fct.name = mcF.name;
                // The target column shows "→ name" only for functions with a target, for example
                // "→ y".
                if (mcF.hasTarget()) fill_pOD_Fct.target = "→ " + mcF.targetName;
                pOD_Fct.Add(fill_pOD_Fct);
            }

            MCMainWindowFctDataGridItem _pOD_Fct = new MCMainWindowFctDataGridItem();
            pOD_Fct.Add(_pOD_Fct);
            // Überschreiben des Datenreferenzzeigers mit neuer Datenreferenz:
            dataGridMCFcts.ItemsSource = pOD_Fct;

            dataGridFctColFct.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
            dataGridFctColTarget.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
        }

        /// <summary>
        /// Same pattern for vector-analysis elements, with a German type label per element type.
        /// </summary>
        private void updateDataGrid_VAElement(List<VAElement> pOVAL)
        {
            List<MCMainWindowVAElementDataGridItem> pOD_VAElement = new List<MCMainWindowVAElementDataGridItem>();
            pOD_VAElement.Clear();

            foreach (VAElement mcVAE in pOVAL)
            {
                MCMainWindowVAElementDataGridItem fill_pOD_VAElement = new MCMainWindowVAElementDataGridItem();
                fill_pOD_VAElement.name = mcVAE.name;
                switch (mcVAE.getVAElementType())
                {
                    case VAElement.VAElement_Type.UNDEF:
                        fill_pOD_VAElement.type = "Undef";
                        break;
                    case VAElement.VAElement_Type.VAELEMENT_BASECLASS:
                        fill_pOD_VAElement.type = "Base-Class";
                        break;
                    case VAElement.VAElement_Type.COORD_SYS:
                        fill_pOD_VAElement.type = "Koord.-System";
                        break;
                    case VAElement.VAElement_Type.SPACECURVE:
                        fill_pOD_VAElement.type = "Raumkurve";
                        break;
                    case VAElement.VAElement_Type.SCALARFIELD:
                        fill_pOD_VAElement.type = "Skalarfeld";
                        break;
                    case VAElement.VAElement_Type.VECTORFIELD:
                        fill_pOD_VAElement.type = "Vektorfeld";
                        break;
                    case VAElement.VAElement_Type.POSITIONVECTOR:
                        fill_pOD_VAElement.type = "parametr. Vektor";
                        break;
                    case VAElement.VAElement_Type.FIELDVECTOR:
                        fill_pOD_VAElement.type = "Feld-Vektor";
                        break;
                    case VAElement.VAElement_Type.SURFACE:
                        fill_pOD_VAElement.type = "Fläche";
                        break;
                    case VAElement.VAElement_Type.VOLUME:
                        fill_pOD_VAElement.type = "Volumen";
                        break;
                }
                // Draft elements show their type in parentheses, for example "(Vektorfeld)".
                if (mcVAE.isDraft)
                {
                    fill_pOD_VAElement.type = "(" + fill_pOD_VAElement.type + ")";
                }
                pOD_VAElement.Add(fill_pOD_VAElement);
            }

            MCMainWindowVAElementDataGridItem _pOD_VAElement = new MCMainWindowVAElementDataGridItem();
            pOD_VAElement.Add(_pOD_VAElement);
            // Überschreiben des Datenreferenzzeigers mit neuer Datenreferenz:
            dataGridVAEle.ItemsSource = pOD_VAElement;

            dataGridVAEleColVAEle.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
            dataGridVAEleColType.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
        }

        /// <summary>
        /// Rebuilds all four grids, then warns about names used in more than one of the scalar,
        /// matrix and function lists, listing at most Const_maxSimilarNameListLength of them.
        /// </summary>
        private void updateDataGrids(MCAnaModel mcModel)
        {
            int foundCount = 0;
            string[] foundAmbivalentNameStr = new string[Const_maxSimilarNameListLength];

            updateDataGrid_Scalar(mcModel.mcScalarList);
            updateDataGrid_Matrix(mcModel.mcMatList);
            updateDataGrid_Fct(mcModel.mcFctList);
            updateDataGrid_VAElement(mcModel.mcVAElementList);

            // A scalar counts once if its name also exists as a matrix or a function; the next
            // loop counts matrices whose name is also a function, so a name in all three lists is
            // counted twice. string.Compare here is case-sensitive.
            foreach (MCScalar mcs in mcModel.mcScalarList)
            {
                if (mcModel.mcMatList.Find(x => string.Compare(x.name, mcs.name) == 0) != null
                 || mcModel.mcFctList.Find(x => string.Compare(x.name, mcs.name) == 0) != null)
                {
                    // Only the first names are stored, but the count goes on so the message states
                    // the full number.
                    if (foundCount < Const_maxSimilarNameListLength)
                    {
                        foundAmbivalentNameStr[foundCount] = mcs.name;
                    }
                    foundCount++;
                }
            }
            foreach (MCMat mcm in mcModel.mcMatList)
            {
                if (mcModel.mcFctList.Find(x => string.Compare(x.name, mcm.name) == 0) != null)
                {
                    if (foundCount < Const_maxSimilarNameListLength)
                    {
                        foundAmbivalentNameStr[foundCount] = mcm.name;
                    }
                    foundCount++;
                }
            }
            if (foundCount > 0)
            {
                string showMe = "Es wurden [" + foundCount + "] Namen gefunden, die mehrfach als Bezeichner für Skalare, Matrizen oder Funktionen verwendet wurden!"
                              + "\r\nDies könnte zu Komplikationen bei der Erkennung in mathematischen Ausdrücken führen! Es ist ratsam, eindeutige Bezeichner zu vergeben."
                              + "\r\n( ";
                // With 7 names the first five are joined by ", ", the separator being left out
                // after the fifth, and " ... )" closes the list; with 2 names the text ends "( a,
                // b )".
                for (int ii = 0; ii < foundCount && ii < Const_maxSimilarNameListLength; ii++)
                {
                    showMe += foundAmbivalentNameStr[ii];
                    if (ii + 1 < foundCount && ii + 1 < Const_maxSimilarNameListLength) { showMe += ", "; }
                }
                showMe += (foundCount > Const_maxSimilarNameListLength) ? " ... )" : " )";
                // This runs on every full grid refresh, so an ambiguous name warns again after
                // each confirmed dialog.
                System.Windows.MessageBox.Show(showMe, "Warnung!", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Double-clicking a grid opens the editor for the selected row, or the dialog for a new
        /// element on the blank last row.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                dataGrid_DefineAndEditItem(sender);
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the first Delete press counts; held-key repeats are ignored, so holding the
                // key deletes a single element.
                if (e.Key == Key.Delete && e.IsRepeat == false)
                {
                    if (this.questionForCancellation())
                        return;

                    dataGrid_DeleteSelectedItem(sender);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Context-menu actions for all four grids; the grid is told apart by which of its menu
        /// items is the sender.
        /// </summary>
        private void dataGrid_ContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                if (sender == contextMenuItemEditScalar || sender == contextMenuItemEditMatrix || sender == contextMenuItemEditFct || sender == contextMenuItemEditVAElement)
                {
                    dataGrid_DefineAndEditItem(sender);
                }
                else if (sender == contextMenuItemRenameScalar || sender == contextMenuItemRenameMatrix || sender == contextMenuItemRenameFct || sender == contextMenuItemRenameVAElement)
                {
                    dataGrid_RenameSelectedItem(sender);
                }
                else if (sender == contextMenuItemCopyScalar || sender == contextMenuItemCopyMatrix || sender == contextMenuItemCopyFct || sender == contextMenuItemCopyVAElement)
                {
                    dataGrid_MakeCopyOfSelectedItem(sender);
                }
                else if (sender == contextMenuItemRemoveScalar || sender == contextMenuItemRemoveMatrix || sender == contextMenuItemRemoveFct || sender == contextMenuItemRemoveVAElement)
                {
                    dataGrid_DeleteSelectedItem(sender);
                }

            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Opens the edit dialog that belongs to the sender's grid, passing the selected row's
        /// name. An empty name, from the blank row or no selection, gives a dialog for a new
        /// element; OK marks the data unsaved and refreshes the grids.
        /// </summary>
        private void dataGrid_DefineAndEditItem(object sender)
        {
            if (sender == dataGridMCScalars || sender == contextMenuItemEditScalar)
            {
                // With no selected row the null-conditional chain yields an empty name.
                string initName = ((MCMainWindowScalarDataGridItem)dataGridMCScalars.SelectedItem)?.name ?? string.Empty;
                MCWindowDefScalar dlg = new MCWindowDefScalar(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, initName);
                if (dlg.ShowDialog() == true)
                {
                    savedFlag = false;
                    this.updateDataGrids(this.mcAnaModel);
                }
            }
            else if (sender == dataGridMCMats || sender == contextMenuItemEditMatrix)
            {
                string initName = ((MCMainWindowMatrixDataGridItem)dataGridMCMats.SelectedItem)?.name ?? string.Empty;
                // An existing matrix opens in the data editor; a name not in the list opens the
                // dialog that defines a new matrix.
                MCMat mMat = this.mcAnaModel.mcMatList.Find(x => string.Compare(x.name, initName) == 0);
                if (mMat != null)
                {
                    MCWindowDefMatrixData dlg = new MCWindowDefMatrixData(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, mMat);
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                    // The matrix data dialog is disposed after use.
                    dlg.Dispose();
                }
                else
                {
                    // The name is cleared so the new-matrix dialog starts empty.
                    initName = string.Empty;
                    MCWindowDefMatrix dlg = new MCWindowDefMatrix(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, initName);
                    if (dlg.ShowDialog() == true)
                    {
                        savedFlag = false;
                        this.updateDataGrids(this.mcAnaModel);
                    }
                }
            }
            else if (sender == dataGridMCFcts || sender == contextMenuItemEditFct)
            {
                string initName = ((MCMainWindowFctDataGridItem)dataGridMCFcts.SelectedItem)?.name ?? string.Empty;
                MCWindowDefFct dlg = new MCWindowDefFct(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, initName);
                if (dlg.ShowDialog() == true)
                {
                    savedFlag = false;
                    this.updateDataGrids(this.mcAnaModel);
                }
            }
            else if (sender == dataGridVAEle || sender == contextMenuItemEditVAElement)
            {
                string initName = ((MCMainWindowVAElementDataGridItem)dataGridVAEle.SelectedItem)?.name ?? string.Empty;
                // A vector-analysis row only opens a dialog if its element exists, so the blank
                // row opens nothing here.
                VAElement mcVAEle = this.mcAnaModel.mcVAElementList.Find(x => string.Compare(x.name, initName) == 0);
                if (mcVAEle != null)
                {
                    Window dlg = null;
                    // The dialog is chosen by element type; surfaces, volumes and other types open
                    // no dialog.
                    switch (mcVAEle.getVAElementType())
                    {
                        case VAElement.VAElement_Type.COORD_SYS:
                            dlg = new MCWindowVADefCoordSys(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.SPACECURVE:
                            dlg = new MCWindowVAOpSpaceCurve(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.SCALARFIELD:
                            dlg = new MCWindowVADefScalarField(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.VECTORFIELD:
                            dlg = new MCWindowVADefVectorField(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.POSITIONVECTOR:
                            dlg = new MCWindowVADefPosVector(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.FIELDVECTOR:
                            dlg = new MCWindowVADefFieldVector(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, this.mcAnaModel.mcVAElementList, initName);
                            break;
                        case VAElement.VAElement_Type.SURFACE:
                            break;
                        case VAElement.VAElement_Type.VOLUME:
                            break;
                    }
                    if (dlg != null)
                    {
                        if (dlg.ShowDialog() == true)
                        {
                            savedFlag = false;
                            this.updateDataGrids(this.mcAnaModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the rename dialog on the whole model with the selected name and the list it
        /// belongs to; an unknown sender passes an empty name and UNDEF.
        /// </summary>
        private void dataGrid_RenameSelectedItem(object sender)
        {
            string initName = string.Empty;
            MCWindowDefSymbolRename.MCListTypeIndex mcListType = MCWindowDefSymbolRename.MCListTypeIndex.UNDEF;
            if (sender == contextMenuItemRenameScalar)
            {
                initName = ((MCMainWindowScalarDataGridItem)dataGridMCScalars.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolRename.MCListTypeIndex.SCALAR;
            }
            else if (sender == contextMenuItemRenameMatrix)
            {
                initName = ((MCMainWindowMatrixDataGridItem)dataGridMCMats.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolRename.MCListTypeIndex.MATRIX;
            }
            else if (sender == contextMenuItemRenameFct)
            {
                initName = ((MCMainWindowFctDataGridItem)dataGridMCFcts.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolRename.MCListTypeIndex.FCT;
            }
            else if (sender == contextMenuItemRenameVAElement)
            {
                initName = ((MCMainWindowVAElementDataGridItem)dataGridVAEle.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolRename.MCListTypeIndex.VAELEMENT;
            }
            MCWindowDefSymbolRename dlg = new MCWindowDefSymbolRename(this.mcAnaModel, initName, mcListType);
            if (dlg.ShowDialog() == true)
            {
                savedFlag = false;
                this.updateDataGrids(this.mcAnaModel);
            }
        }

        /// <summary>
        /// Opens the copy dialog on the whole model with the selected name and list type; OK marks
        /// the data unsaved and refreshes the grids.
        /// </summary>
        private void dataGrid_MakeCopyOfSelectedItem(object sender)
        {
            string initName = string.Empty;
            MCWindowDefSymbolCopy.MCListTypeIndex mcListType = MCWindowDefSymbolCopy.MCListTypeIndex.UNDEF;
            if (sender == contextMenuItemCopyScalar)
            {
                initName = ((MCMainWindowScalarDataGridItem)dataGridMCScalars.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolCopy.MCListTypeIndex.SCALAR;
            }
            else if (sender == contextMenuItemCopyMatrix)
            {
                initName = ((MCMainWindowMatrixDataGridItem)dataGridMCMats.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolCopy.MCListTypeIndex.MATRIX;
            }
            else if (sender == contextMenuItemCopyFct)
            {
                initName = ((MCMainWindowFctDataGridItem)dataGridMCFcts.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolCopy.MCListTypeIndex.FCT;
            }
            else if (sender == contextMenuItemCopyVAElement)
            {
                initName = ((MCMainWindowVAElementDataGridItem)dataGridVAEle.SelectedItem)?.name ?? string.Empty;
                mcListType = MCWindowDefSymbolCopy.MCListTypeIndex.VAELEMENT;
            }
            MCWindowDefSymbolCopy dlg = new MCWindowDefSymbolCopy(this.mcAnaModel, initName, mcListType);
            if (dlg.ShowDialog() == true)
            {
                savedFlag = false;
                this.updateDataGrids(this.mcAnaModel);
            }
        }

        /// <summary>
        /// Deletes the selected element from its list, rebuilds only that grid and restores the old
        /// selection index, so repeated deletes walk down the grid: deleting row 2 of 5 then
        /// selects the element that moved up into row 2.
        /// </summary>
        private void dataGrid_DeleteSelectedItem(object sender)
        {
            if (sender == dataGridMCScalars || sender == contextMenuItemRemoveScalar)
            {
                int oldInd = dataGridMCScalars.SelectedIndex;
                string name = ((MCMainWindowScalarDataGridItem)dataGridMCScalars.SelectedItem)?.name ?? string.Empty;
                // List.Remove compares with the element type's Equals, so a new scalar carrying
                // the selected name is passed in; on the blank row nothing is removed and
                // savedFlag stays as it was.
                if (mcAnaModel.mcScalarList.Remove(new MCScalar(name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL)))
                { savedFlag = false; };
                this.updateDataGrid_Scalar(mcAnaModel.mcScalarList);
                dataGridMCScalars.SelectedIndex = oldInd;
                // CurrentItem follows the restored selection, so keyboard focus stays on the same
                // row position.
                dataGridMCScalars.CurrentItem = dataGridMCScalars.SelectedItem;
            }
            else if (sender == dataGridMCMats || sender == contextMenuItemRemoveMatrix)
            {
                int oldInd = dataGridMCMats.SelectedIndex;
                string name = ((MCMainWindowMatrixDataGridItem)dataGridMCMats.SelectedItem)?.name ?? string.Empty;
                if (mcAnaModel.mcMatList.Remove(new MCMat(name)))
                { savedFlag = false; };
                this.updateDataGrid_Matrix(mcAnaModel.mcMatList);
                dataGridMCMats.SelectedIndex = oldInd;
                dataGridMCMats.CurrentItem = dataGridMCMats.SelectedItem;
            }
            else if (sender == dataGridMCFcts || sender == contextMenuItemRemoveFct)
            {
                int oldInd = dataGridMCFcts.SelectedIndex;
                string name = ((MCMainWindowFctDataGridItem)dataGridMCFcts.SelectedItem)?.name ?? string.Empty;
                if (mcAnaModel.mcFctList.Remove(new MCFct(name)))
                { savedFlag = false; };
                this.updateDataGrid_Fct(mcAnaModel.mcFctList);
                dataGridMCFcts.SelectedIndex = oldInd;
                dataGridMCFcts.CurrentItem = dataGridMCFcts.SelectedItem;
            }
            else if (sender == dataGridVAEle || sender == contextMenuItemRemoveVAElement)
            {
                int oldInd = dataGridVAEle.SelectedIndex;
                string name = ((MCMainWindowVAElementDataGridItem)dataGridVAEle.SelectedItem)?.name ?? string.Empty;

                // Prüfungen auf Koordinatensystem:
                VACoordSys mcDstCoordSys = MCVarious.vaCoordSys_List.Find(x => string.Compare(x.name, name) == 0);
                if (mcDstCoordSys != null)              // Bezeichner ist ein Koordinatensystem!
                {
                    if (mcDstCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED)
                    {
                        List<VAElement> mcRefList = new List<VAElement>();
                        // Referenzcheck:   Es darf das zu löschende Koordinatensystem nicht noch in anderen Elementen referenziert sein:
                        foreach (VAElement mcVAE in mcAnaModel.mcVAElementList)
                        {
                            if (mcVAE.referencesCoordSys(mcDstCoordSys)) mcRefList.Add(mcVAE);
                            // Collecting stops at one more element than will be listed, which is
                            // enough to know that "..." must be added.
                            if (mcRefList.Count > Const_maxSimilarNameListLength) break;
                        }
                        if (mcRefList.Count > 0)
                        {
                            string excStr = "Das zu löschende Koordinatensystem [" + name + "] wird noch in folgenden Elementen referenziert"
                                          + " - und kann nicht gelöscht werden:\r\n\r\n";
                            for (int i = 0; i < Math.Min(mcRefList.Count, Const_maxSimilarNameListLength); i++)
                            {
                                excStr += "\t" + mcRefList[i].name + "\r\n";
                            }
                            if (mcRefList.Count > Const_maxSimilarNameListLength) excStr += "\t...\r\n";
                            // The exception goes to the calling handler's catch, which shows it;
                            // nothing has been deleted at this point.
                            throw new Exception(excStr);
                        }
                        else
                        {
                            // Das Löschen nur in einer Liste durchgeführt und zwar hier in diesem vaCoordSys_List, denn mcAnaModel.mcVAElementList enthält KoordinatenSysteme aus vaCoordSys_List;
                            // Beim Löschen in beiden Listen wäre ein Löschen über 2 Listen nötig; da wir dies hier tun, ist es genug, wenn es nach dem Löschen auch ein Update der Anzeige gäbe:
                            if (MCVarious.vaCoordSys_List.Remove(mcDstCoordSys))
                            { savedFlag = false; };
                        }
                    }
                    else
                    {
                        // Built-in coordinate systems cannot be deleted; the exception is shown by
                        // the calling handler.
                        throw new Exception("Das zu löschende Element [" + name + "] ist ein fest codiertes mitgeliefertes Koordinatensystem"
                                          + " - und kann nicht gelöscht werden!");
                    }
                }

                // Runs for every vector-analysis element, including a coordinate system just
                // removed from the shared list.
                if (mcAnaModel.mcVAElementList.Remove(new VAElement(name)))
                { savedFlag = false; };
                this.updateDataGrid_VAElement(mcAnaModel.mcVAElementList);
                dataGridVAEle.SelectedIndex = oldInd;
                dataGridVAEle.CurrentItem = dataGridVAEle.SelectedItem;
            }
        }

        /// <summary>
        /// A left-button press on a row header starts dragging that single element to another
        /// window or box. Other buttons and presses that are not in the pressed state are ignored.
        /// </summary>
        private void dataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)             //ist linker Mousebutton geklickt worden?
                {
                    if (e.LeftButton != MouseButtonState.Pressed)        //Ist linker Mousebutton im Zuge des Events gedrückt?
                        return;
                }
                else { return; }

                if (this.questionForCancellation())
                    return;

                // The temporary model receives the element object found in the current model, not
                // a copy, and only that one element.
                MCAnaModel mcAnaModelTmp = null;
                // The sender is treated as a DataGridRowHeader; its DataContext is the row item,
                // whose type tells which grid it came from.
                if ((sender as DataGridRowHeader).DataContext is MCMainWindowFctDataGridItem)
                {
                    var item = (sender as DataGridRowHeader).DataContext as MCMainWindowFctDataGridItem;
                    string name = item.name;
                    MCFct mcFctFound = this.mcAnaModel.mcFctList.Find(x => string.Compare(x.name, name) == 0);
                    // The blank row has no matching element, so the temporary model stays null and
                    // no drag starts.
                    if (mcFctFound != null)
                    {
                        mcAnaModelTmp = new MCAnaModel();
                        mcAnaModelTmp.mcFctList.Add(mcFctFound);
                    }
                }
                else if ((sender as DataGridRowHeader).DataContext is MCMainWindowScalarDataGridItem)
                {
                    var item = (sender as DataGridRowHeader).DataContext as MCMainWindowScalarDataGridItem;
                    string name = item.name;
                    MCScalar mcScalarFound = this.mcAnaModel.mcScalarList.Find(x => string.Compare(x.name, name) == 0);
                    if (mcScalarFound != null)
                    {
                        mcAnaModelTmp = new MCAnaModel();
                        mcAnaModelTmp.mcScalarList.Add(mcScalarFound);
                    }
                }
                else if ((sender as DataGridRowHeader).DataContext is MCMainWindowMatrixDataGridItem)
                {
                    var item = (sender as DataGridRowHeader).DataContext as MCMainWindowMatrixDataGridItem;
                    string name = item.name;
                    MCMat mcMatFound = this.mcAnaModel.mcMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (mcMatFound != null)
                    {
                        mcAnaModelTmp = new MCAnaModel();
                        mcAnaModelTmp.mcMatList.Add(mcMatFound);
                    }
                }
                else if ((sender as DataGridRowHeader).DataContext is MCMainWindowVAElementDataGridItem)
                {
                    var item = (sender as DataGridRowHeader).DataContext as MCMainWindowVAElementDataGridItem;
                    string name = item.name;
                    VAElement mcVAElement = this.mcAnaModel.mcVAElementList.Find(x => string.Compare(x.name, name) == 0);
                    if (mcVAElement != null)
                    {
                        mcAnaModelTmp = new MCAnaModel();
                        mcAnaModelTmp.mcVAElementList.Add(mcVAElement);
                    }
                }

                // Hands the temporary model to the shared drag helper.
                dragMCAnaModel((DataGridRowHeader)sender, mcAnaModelTmp);
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Writes the model to the temp buffer file and starts a file-drop drag of that path
        /// allowing only Copy. DoDragDrop blocks until the drop ends or is cancelled. A null model
        /// or a failed write starts no drag.
        /// </summary>
        public static void dragMCAnaModel(DependencyObject dragSource, MCAnaModel tmpMCAnaModel)
        {
            // McAna-DragAndDrop auf der lokalen Datei, der Arbeitsdatei, vorbereiten:
            if (tmpMCAnaModel != null)
                if (dragAndDrop_FileSave(mcAnaDragAndDropTmpFilePath, tmpMCAnaModel))
                {
                    DataObject dataObject = new DataObject(DataFormats.FileDrop, new string[] { mcAnaDragAndDropTmpFilePath });
                    _ = DragDrop.DoDragDrop(dragSource, dataObject, DragDropEffects.Copy);  // Datenverwendung ist Dateikopie!
                }
        }

        /// <summary>
        /// Writes the drag-and-drop format: a drag-and-drop version header instead of the
        /// file-format header, the code version, the model through writeToTempFileForDragAndDrop,
        /// and FID_END. FileMode.Create overwrites the buffer left by an earlier drag.
        /// </summary>
        private static bool dragAndDrop_FileSave(string fPath_writeTo, MCAnaModel tmpMCAnaModel)
        {
            BinaryWriter binWriter = null;
            bool flagOk = true;
            try
            {
                FileStream binFile = new FileStream(fPath_writeTo, FileMode.Create, FileAccess.Write);
                binWriter = new BinaryWriter(binFile);

                // Drag&Drop-Dateifomat-Version
                binWriter.Write((int)MCAnalysisFileFid.FID_MVCT_DRAGANDDROP_VERSION);
                MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat.writeToFile(binWriter);
                // Code-Version
                binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_CODE_VERSION);
                MCUpwardPortables.mcVersionNumber_currentCode.writeToFile(binWriter);
                // Daten
                binWriter.Write((int)MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL);
                tmpMCAnaModel.writeToTempFileForDragAndDrop(binWriter);
                //End
                binWriter.Write((int)MCAnalysisFileFid.FID_END);
                binWriter.Flush();
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
                // On failure the message is shown and false stops the drag from starting.
                flagOk = false;
            }
            finally
            {
                if (binWriter != null) binWriter.Close();
                binWriter = null;
            }

            // True only if all sections were written without an exception.
            return flagOk;
        }

        /// <summary>
        /// Shared drag-over logic for windows that accept drops. Only the window that is last in
        /// Application.Current.Windows may accept; it then allows Copy when at least one file path
        /// is offered. Otherwise the effect stays None.
        /// </summary>
        public static void dragOver(Window mcWindow, DragEventArgs e)
        {
            try
            {
                e.Effects = DragDropEffects.None;

                List<string> aa = new List<string>();
                foreach (Window appWindow in Application.Current.Windows)
                {
                    aa.Add(appWindow.ToString());
                }
                // A window that is not the last entry returns here with Effects None and without
                // marking the event handled.
                if (Application.Current.Windows[Application.Current.Windows.Count - 1] != mcWindow) return;

                if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
                {
                    // The file-drop data is a string array of paths.
                    string[] list = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                    if (list.Length > 0)
                    {
                        e.Effects = DragDropEffects.Copy;       // Datenverwendung ist Dateikopie!
                    }
                }

                // Marked handled so the effect set here is the one that counts.
                e.Handled = true;
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Reads a dropped buffer file into a new model and returns whether usable drag-and-drop
        /// data was obtained. An empty file, an unknown tag, a foreign or newer source, or a failed
        /// read gives false. A normal saved file starts with FID_MCANA_FILE_VERSION, which this
        /// switch does not list, so it ends in the unknown-element message.
        /// </summary>
        public static bool dragAndDrop_FileLoad(string fPath_loadFrom, out MCAnaModel mcModelReadIn)
        {
            BinaryReader binReader = null;
            bool ret_flagOk = true;
            // The out model is created first, so callers always receive an object, even on
            // failure.
            mcModelReadIn = new MCAnaModel();

            try
            {
                FileStream fStream = new FileStream(fPath_loadFrom, FileMode.OpenOrCreate, FileAccess.Read);
                binReader = new BinaryReader(fStream);

                // ret_flagOk is still true here, so !ret_flagOk returns false; the same holds for
                // every early return below.
                if (fStream.Length <= 0) return !ret_flagOk;
                
                // The first tag is read as MCAnalysisFileFid; the drag-and-drop version tag has
                // the same value, -3, in RalneMexFileFid, so buffers from both applications start
                // alike.
                MCAnalysisFileFid actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                while (actFid != MCAnalysisFileFid.FID_END)
                {
                    switch (actFid)
                    {
                        case MCAnalysisFileFid.FID_END:
                            break;

                        case MCAnalysisFileFid.FID_MVCT_DRAGANDDROP_VERSION:
                            MCVersionNumber mcRead_mcVerNbr_FileFormat = new MCVersionNumber();
                            if (!mcRead_mcVerNbr_FileFormat.readFromFile(binReader))
                            {
                                System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!"
                                            , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return !ret_flagOk;
                            }
                            // The source is tested in order: RalneMex, then MTu, then this
                            // application.
                            if (mcRead_mcVerNbr_FileFormat.isRalneMexApplication())
                            {
                                // RalneMex data in a newer drag-and-drop format than the current
                                // one is refused.
                                if (MCVersionNumber.VersionCompare(mcRead_mcVerNbr_FileFormat, MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat) > 0)
                                {
                                    System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten aus RalneMex!\r\n\nDas Datenformat ist von einer neueren, höheren Version und kann nicht ausgewertet werden."
                                        + " Installieren Sie zuerst eine neuere Version von MCAnalysis, um diese Daten von RalneMex hierher nach MCAnalysis transferieren zu können."
                                                    , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                                    return !ret_flagOk;
                                }

                                // Einlesen des Daten-Zwischenbuffers (Tabellenformat derselben wie RalneMex)
                                ret_flagOk = dragAndDrop_RalneMexFileLoad(binReader, out RalneMex.MVModel mcRalneMexModelReadIn);

                                // Daten aus Zwischenbuffer transferieren in die MCAnalysis-Zielstrukturen
                                if (ret_flagOk)
                                {
                                    // Copies the RalneMex data into mcModelReadIn; any code other
                                    // than NO_ERROR turns the result false and shows the code with
                                    // its message.
                                    ImportRalneMex_TransferBridge.ImportRalneMexError mcImportError =
                                        ImportRalneMex_TransferBridge.transfer(mcModelReadIn, mcRalneMexModelReadIn, out string excStr_cnst);
                                    ret_flagOk = mcImportError == ImportRalneMex_TransferBridge.ImportRalneMexError.NO_ERROR;

                                    if (false == ret_flagOk)
                                    {
                                        System.Windows.MessageBox.Show("Transferfehler [" + mcImportError.ToString()+ "] aufgetreten!\r\n\n" + excStr_cnst
                                                    , "Hinweis", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                                    }
                                }
                                // Returns directly, so for RalneMex data the hasDragAndDropData
                                // test at the end is not applied.
                                return ret_flagOk;
                            }
                            else if (mcRead_mcVerNbr_FileFormat.isMTuApplication())
                            {
                                // Data from MTu is refused with a message.
                                System.Windows.MessageBox.Show("Eine Drag & Drop-Datenannahme aus MTu ist in dieser Version von MCAnalysis noch nicht möglich!"
                                + " Wann und mit welcher Version genau eine Datenannahme möglich sein wird, ist in dieser Version noch nicht vorherzusehen."
                                + " Evtl. schafft aber schon eine aktuelle (die aktuellste) MCAnalysis-Version Abhilfe!"
                                            , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                                return !ret_flagOk;
                            }
                            else if (false == mcRead_mcVerNbr_FileFormat.isThisApplication())
                            {
                                System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten!\r\n\nDie Daten sind nicht für diese Anwendung!"
                                            , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return !ret_flagOk;
                            }
                            // Data of this application in a newer drag-and-drop format than the
                            // current one is refused.
                            if (MCVersionNumber.VersionCompare(mcRead_mcVerNbr_FileFormat, MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat) > 0)
                            {
                                System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten!\r\n\nDas Datenformat ist von einer neueren, höheren Version und kann nicht ausgewertet werden."
                                    + " Installieren Sie zuerst eine neuere Version von MCAnalysis, um diese Daten hierher transferieren zu können."
                                                , "Fehler", MessageBoxButton.OK, MessageBoxImage.Information);
                                return !ret_flagOk;
                            }

                            break;

                        // The code version is read to move past it; its value is not checked.
                        case MCAnalysisFileFid.FID_MCANA_CODE_VERSION:
                            MCVersionNumber mcRead_mcVerNbr_Code = new MCVersionNumber();
                            if (!mcRead_mcVerNbr_Code.readFromFile(binReader))
                            {
                                System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!"
                                            , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return !ret_flagOk;
                            }

                            break;

                        // Reads the model section into the out model.
                        case MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL:
                            if (!mcModelReadIn.readFromFile(binReader))
                            {
                                System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!"
                                            , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return !ret_flagOk;
                            }
                            break;

                        default:
                            System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten!\r\nUnbekanntes Datenelement!"
                                            , "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return !ret_flagOk;
                    }

                    actFid = (MCAnalysisFileFid)binReader.ReadInt32();
                }
            }
            catch (Exception exception)
            {
                // An exception is shown and turns the result false.
                showStdExceptionMessage(exception);
                ret_flagOk = false;
            }
            finally
            {
                // The reader is closed on every path, including the early returns.
                if (binReader != null) binReader.Close();
                binReader = null;
            }
            
            // Even with every section read, the result is false when the model holds no
            // drag-and-drop data.
            return ret_flagOk && mcModelReadIn.hasDragAndDropData();
        }

        /// <summary>
        /// Reads the RalneMex part of a buffer until its FID_END: the drag-and-drop tag has no
        /// payload, the code version is parsed but not checked, and the model is read with a
        /// three-element int array. Any error returns false with a message; otherwise the result is
        /// whether the model holds drag-and-drop data.
        /// </summary>
        private static bool dragAndDrop_RalneMexFileLoad(BinaryReader binReader, out RalneMex.MVModel mvModelReadIn)
        {
            bool ret_flagOk = true;
            mvModelReadIn = new RalneMex.MVModel();
            int[] dimension = new int[3];

            for (RalneMexFileFid actFid = (RalneMexFileFid)binReader.ReadInt32(); actFid != RalneMexFileFid.FID_END; actFid = (RalneMexFileFid)binReader.ReadInt32())
            {
                switch (actFid)
                {
                    case RalneMexFileFid.FID_MVCT_DRAGANDDROP_VERSION:
                        break;

                    case RalneMexFileFid.FID_END:
                        break;

                    case RalneMexFileFid.FID_RALNEMEX_CODE_VERSION:
                        RalneMex.MVVersionNumber mcRead_mcVerNbr_Code = new RalneMex.MVVersionNumber();
                        if (!mcRead_mcVerNbr_Code.readFromFile(binReader))
                        {
                            System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten aus RalneMex! - Datenformat unbekannt!"
                                        , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                            return !ret_flagOk;
                        }

                        break;

                    case RalneMexFileFid.FID_RALNEMEX_MODEL:
                        if (!mvModelReadIn.readFromFile(binReader, dimension))
                        {
                            System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten aus RalneMex! - Datenformat unbekannt!"
                                        , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                            return !ret_flagOk;
                        }
                        break;

                    default:
                        System.Windows.MessageBox.Show("Fehler beim Auswerten der Daten aus RalneMex!\r\nUnbekanntes Datenelement!"
                                        , "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        return !ret_flagOk;
                }
            }

            // Success depends only on whether the read model carries drag-and-drop data.
            return mvModelReadIn.hasDragAndDropData();
        }

        /// <summary>
        /// Drag-over for the input box: while questionForCancellation reports a blocking task the
        /// drag is refused and marked handled; otherwise dragOver decides.
        /// </summary>
        private void rtbIn_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Effects = DragDropEffects.None;

                if (this.questionForCancellation())
                {
                    e.Handled = true;
                    return;
                }

                // Schreiberlaubnis gegebenenfalls erteilen:
                dragOver(this, e);
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Drop on the input box: loads the first dropped file, merges it into the model, refreshes
        /// the view and appends one input line that describes what arrived.
        /// </summary>
        private void rtbIn_Drop(object sender, DragEventArgs e)
        {
            try
            {
                string[] dataStrArr = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                // Only the first path is used, even if several files were dropped.
                if (dataStrArr.Length > 0)
                {
                    // McAnalysis-DragAndDrop auf der lokalen Datei, der Arbeitsdatei, laden
                    if (dragAndDrop_FileLoad(dataStrArr[0], out MCAnaModel mcModelReadIn))
                    {
                        // Evtl. vorhandene, bisherige Daten mit neuen Daten amalgamieren:
                        if (false == mcAnaModel.AddMergeAndCheckForDragAndDrop(mcModelReadIn, out string[] _, out string excStr_cnst, true))
                        {
                            System.Windows.MessageBox.Show("Fehler bei der Datenfusion der Daten mit den vorherigen Daten!\r\nEs sind Datenfehler bei der Zuordnung von Koordinatensystemen der Vektoranalysis aufgetreten!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        // A non-empty consistency text is shown, whether or not the merge itself
                        // succeeded.
                        if (excStr_cnst.Length>0)
                        {
                            // evtl. in Konflikt befindliche Listen vorhanden:
                            System.Windows.MessageBox.Show(excStr_cnst + "\r\n\nEine nochmalige Überprüfung kann im Menüordner 'Datei'->'Konsistenz-Überprüfung' vorgenommen werden."
                                , "Fehler in der Datenintegrität!" 
                                , MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        // Stelle Datengitter mit Daten des acnMod gegebenfalls dar:
                        updateDataGrids(mcAnaModel);
                        updateUserSettings(mcAnaModel.mcSettings);

                        // Merged data is marked unsaved.
                        savedFlag = false;

                        // At most one line is added, chosen by priority: functions first, then
                        // scalars, matrices, datasets and vector-analysis elements. Only the first
                        // element of the chosen list is used, except for vector-analysis elements,
                        // where every name is listed.
                        Paragraph paragraph = null;
                        if (mcModelReadIn.hasFcts())
                        {
                            MCFct mcInFct = mcModelReadIn.mcFctList[0];
                            if (mcInFct != null)
                            {
                                paragraph = new Paragraph();
                                if (mcInFct.hasTarget())
                                {
                                    // A function with a target is written as "target =
                                    // expression", so pressing Enter on the line evaluates and
                                    // stores it again.
                                    paragraph.Inlines.Add(new Run(mcInFct.targetName + " = " + mcInFct.fctStr));
                                }
                                else
                                {
                                    paragraph.Inlines.Add(new Run(mcInFct.fctStr));
                                }
                            }
                        }
                        else if (mcModelReadIn.hasConstants())
                        {
                            MCScalar mcSca = mcModelReadIn.mcScalarList[0];
                            if (mcSca != null)
                            {
                                paragraph = new Paragraph();
                                // In symbolic mode the scalar's name is inserted so later lines
                                // use it symbolically; otherwise its value at high precision.
                                if (checkBoxSymbolic.IsChecked == true)
                                {
                                    paragraph.Inlines.Add(new Run(mcSca.name));
                                }
                                else
                                {
                                    paragraph.Inlines.Add(new Run(mcSca.getValueAsReadableString(MCOptions.MCPrecision.HIGH)));
                                }
                            }
                        }
                        else if (mcModelReadIn.hasMatrices())
                        {
                            MCMat mcMat = mcModelReadIn.mcMatList[0];
                            if (mcMat != null)
                            {
                                paragraph = new Paragraph();
                                paragraph.Inlines.Add(new Run(mcMat.name));
                            }
                        }
                        else if (mcModelReadIn.hasDatasets())
                        {
                            MCDataset mcDataset = mcModelReadIn.mcDatasetList[0];
                            if (mcDataset != null)
                            {
                                paragraph = new Paragraph();
                                // A dataset gives a comment line, which launch_eval skips because
                                // it starts with "//".
                                paragraph.Inlines.Add(new Run("// Datenreihe [" + mcDataset.name + "] hierher transferiert"));
                            }
                        }
                        else if (mcModelReadIn.hasVAElements())
                        {
                            string multiNomen = (mcModelReadIn.mcVAElementList.Count > 1) ? "Vektoranalysis-Elemente" : "Vektoranalysis-Element";
                            string namesStr = string.Empty;
                            bool hasCoordSys = mcModelReadIn.mcVAElementList.Find(x => x.getVAElementType() == VAElement.VAElement_Type.COORD_SYS) != null;
                            bool hasRest = mcModelReadIn.mcVAElementList.Find(x => x.getVAElementType() != VAElement.VAElement_Type.COORD_SYS) != null;
                            // The coordinate-system note is only added when both coordinate
                            // systems and other elements arrived: a system K and a field F give
                            // "// Vektoranalysis-Elemente [K] [F] mit Koordinatensystem hierher
                            // transferiert".
                            string hasCoordSysStr = (hasCoordSys && hasRest) ? " mit Koordinatensystem" : string.Empty;
                            foreach (VAElement mcVAEle in mcModelReadIn.mcVAElementList)
                            {
                                namesStr += " [" + mcVAEle.name + "]";
                            }
                            paragraph = new Paragraph();
                            paragraph.Inlines.Add(new Run("// " + multiNomen + namesStr + hasCoordSysStr + " hierher transferiert"));
                        }

                        if (paragraph != null)
                        {
                            // Text of the last input line; at most two characters is treated as an
                            // empty line and replaced, so the new line does not sit below a blank
                            // one.
                            string tstr = new TextRange(inList.ListItems.LastListItem.ContentStart, inList.ListItems.LastListItem.ContentEnd).Text;
                            if (tstr.Length <= 2)
                            {
                                // Paragraph am Ende positioniert, der leer ist und somit vor dem eingefügten Eintrag verschoben werden kann (also gelöscht und danach ein neuer erzeugt):
                                inList.ListItems.Remove(inList.ListItems.LastListItem);
                            }

                            ListItem newItem = new ListItem(paragraph);
                            inList.ListItems.Add(newItem);
                            // A fresh empty item follows the inserted line, so typing continues on
                            // a new line.
                            inList.ListItems.Add(new ListItem(new Paragraph()));
                            this.rtbIn.ScrollToEnd();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }
        #endregion

        /// <summary>
        /// Tells dialogIsEnabled whose cursor to change: the input box for an evaluation, the whole
        /// window for a value update.
        /// </summary>
        private enum MCTaskTypeInUse { LAUNCHED_ACTION_WORKER = 1, VALUE_UPDATE };
        /// <summary>
        /// False shows the wait cursor, true restores the saved cursor. Both directions reset
        /// MCTask's cancellation source and token, so a following task start uses a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn, MCTaskTypeInUse mcTaskType)
        {
            if (mcTaskType == MCTaskTypeInUse.VALUE_UPDATE)
            {
                this.Cursor = isEn ? orgCursor : Cursors.Wait;
            }
            else if (mcTaskType == MCTaskTypeInUse.LAUNCHED_ACTION_WORKER)
            {
                this.rtbIn.Cursor = isEn ? orgRtbInCursor : Cursors.Wait;
            }
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// True means the requested action must not proceed. The evaluation task is asked first
        /// with an empty message; if that returns true the value-update task is not asked, because
        /// || short-circuits.
        /// </summary>
        private bool questionForCancellation()
        {
            const string exwMsg = "Angewählter Vorgang nicht möglich! Werte-Update der Daten dauert noch an!\r\n\r\nSoll das Update abgebrochen werden?";
            return MCTask.questionForCancellation(launchedActionWorker_Task, string.Empty)
                || MCTask.questionForCancellation(valueUpdateActionWorker_Task, exwMsg);
        }

        /// <summary>
        /// Evaluates the input line that holds the end of the selection. It strips comments, splits
        /// an optional target name at the first "=", prepares the expression and starts
        /// launchedActionWorker on a background task with the captured inputs.
        /// </summary>
        private void launch_eval()
        {
            if (this.questionForCancellation())
                return;

            string opStr;
            try
            {
                // acquire cursor position in line:
                TextRange tLine = new TextRange(this.rtbIn.Selection.End.Paragraph.ContentStart, this.rtbIn.Selection.End.Paragraph.ContentEnd);
                // The text after the first tab is used; a line without a tab gives IndexOf -1, so
                // the whole line is used.
                opStr = tLine.Text.Substring(tLine.Text.IndexOf('\t') + 1);
            }
            catch (Exception exception)
            {
                // Failing to read the line shows the raw exception text and stops without starting
                // a task.
                System.Windows.MessageBox.Show(exception.Message, "Exception!");
                return;
            }

            try
            {
                // Trace for "a = 2*3 // x": the comment starts at 8, leaving "a = 2*3 "; "=" is at
                // 2, so the target is "a " and " 2*3 " goes to prepareForProcessing.
                int evalPoint, commentPoint = opStr.IndexOf(Const_commentSeperatorString, 0);
                // A line starting with the comment marker is not evaluated at all.
                if (commentPoint == 0)              // ganze Zeile als Kommentar
                    return;
                if (commentPoint > 0)               // das Kommentar aus der Zeile herausfiltern
                    opStr = opStr.Substring(0, commentPoint);
                
                // Only the first "=" splits target and expression.
                evalPoint = opStr.IndexOf('=', 0);
                string preparedFctStr = MCExpression.prepareForProcessing(opStr.Substring(evalPoint + 1));
                // With no "=" (index -1) or "=" at position 0 there is no target, and the
                // expression is everything after that position.
                string targetStr = (evalPoint > 0) ? opStr.Substring(0, evalPoint) : string.Empty;

                // An expression that prepares to nothing is reported and not evaluated.
                if (preparedFctStr.Length == 0)
                {
                    System.Windows.MessageBox.Show("Keine Eingabe bzw. keine verwertbare Eingabe!", "Hinweis!");
                    return;
                }

                #region set out MCFct for admission at the first try (check later for plausibility)

                // An unnamed function holding the prepared expression; its result and target are
                // filled in by the result handler.
                MCFct inFct = new MCFct(string.Empty, preparedFctStr);

                #endregion


                ///////////////////////////////////////
                // erfolgversprechende Trial&Error-Methode, um im Falle von vergessenen Wert-Updates Updates durchzuführen, bevor sie Fehler verursachen

                // Thread-Vorhaben, bei dem Operationen des Hauptprogramms hintenan gestellt werden könnten:

                MCLaunchObjPassed launchObjPassed = new MCLaunchObjPassed();
                launchObjPassed.inFct = inFct;
                launchObjPassed.targetStr = targetStr;
                // The checkbox is read here on the UI thread, since the worker runs on another
                // thread and must not touch the control.
                launchObjPassed.symbolicChecked = (checkBoxSymbolic.IsChecked == true);

                // Wait cursor and token reset happen before the task starts, so the token passed
                // to StartNew comes from the fresh source.
                this.dialogIsEnabled(false, MCTaskTypeInUse.LAUNCHED_ACTION_WORKER);
                launchedActionWorker_Task = Task.Factory.StartNew(
                                    () => this.launchedActionWorker(launchObjPassed), MCTask.cancellationToken);
                                    // Der Taskstart muss innerhalb einer protected-Umgebung erfolgen, damit Exceptions auf der höheren Ebene aufgefangen werden können!
                ///////////////////////////////////////
            }
            catch (Exception exception)
            {
                // If starting fails the input box cursor is restored, since no result handler will
                // run.
                this.dialogIsEnabled(true, MCTaskTypeInUse.LAUNCHED_ACTION_WORKER);
                showStdExceptionMessage(exception);
            }
        }

        /// <summary>
        /// How an evaluation ended. UNDEF is the initial value, END_REACHED is set once setup
        /// succeeded, and the worker may later change it to WARNING, EXCEPTION, FAILED_EXPRESSION
        /// or CANCELLED_BY_USER, which decide what the result handler shows.
        /// </summary>
        private enum MCCalculationTaskEndReason
        {
            END_REACHED = 0,
            WARNING,
            EXCEPTION,
            FAILED_EXPRESSION,
            CANCELLED_BY_USER,
            ERROR_IN_DATA,
            UNDEF = 99,
        };

        /// <summary>
        /// Carries one evaluation from launch_eval to the worker and back to the result handler.
        /// The worker fills the result fields and calls Dispatcher.Invoke, after which the handler
        /// reads them on the UI thread.
        /// </summary>
        private class MCLaunchObjPassed
        {
            public MCFct inFct;
            public string targetStr;
            
            /// <summary>
            /// Result of the numeric evaluation of the original expression.
            /// </summary>
            public MCSymTab result;

            /// <summary>
            /// Result of the symbolic simplification, set only in symbolic mode.
            /// </summary>
            public MCSymTab resultOfSimplify;
            /// <summary>
            /// Rewritten form of a simplified scalar, evaluated once more to check it against the
            /// numeric result.
            /// </summary>
            public string resultStringOfPlausibility;
            public MCSymTab resultOfPlausibilityEval;
            public string outMessage;
            public string outMessageTitle;
            public bool symbolicChecked;
            /// <summary>
            /// End reason; starts as UNDEF.
            /// </summary>
            public MCCalculationTaskEndReason rc;

            public MCLaunchObjPassed()
            {
                inFct = null;
                targetStr = string.Empty;

                result = null;
                resultOfSimplify = null;
                resultStringOfPlausibility = string.Empty;
                resultOfPlausibilityEval = null;
                outMessage = string.Empty;
                outMessageTitle = string.Empty;
                symbolicChecked = false;
                rc = MCCalculationTaskEndReason.UNDEF;
            }
        };

        /// <summary>
        /// Runs on the background task in three steps: set up the evaluator; evaluate numerically
        /// unless symbolic mode meets exclusive functions; in symbolic mode simplify and compare
        /// the simplified value with the numeric one. A failed or cancelled step posts the result
        /// at once and returns.
        /// </summary>
        private void launchedActionWorker(object obj_para)
        {
            MCLaunchObjPassed mcObjPassed = (MCLaunchObjPassed)obj_para;

            MCFct inFct = null;
            bool symbolicChecked = false;

            MCExpressionEval mce_eval = null;
            bool isExclusive = false;
            bool cantSimplifyExclusive = false;

            try
            {
                // reading from obj_para:
                inFct = mcObjPassed.inFct;
                symbolicChecked = mcObjPassed.symbolicChecked;

                // The evaluator reads the model's lists directly from this background thread.
                mce_eval = new MCExpressionEval(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList);
                isExclusive = mce_eval.containsExclusiveFunctions(inFct.fctStr);

                // Non-short-circuit & on two bools: true only when symbolic mode is on and the
                // expression holds exclusive functions, in which case both numeric evaluations are
                // skipped.
                cantSimplifyExclusive = symbolicChecked & isExclusive;

                // setting output:
                mcObjPassed.outMessage = string.Empty;
                mcObjPassed.outMessageTitle = string.Empty;
                // Setup succeeded; later steps may change the end reason.
                mcObjPassed.rc = MCCalculationTaskEndReason.END_REACHED;
            }
            catch (Exception exc)
            {
                mcObjPassed.outMessage = exc.Message;
                mcObjPassed.outMessageTitle = "Exception!";
                // Operation-cancelled exceptions become CANCELLED_BY_USER, all others
                // FAILED_EXPRESSION.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCCalculationTaskEndReason.CANCELLED_BY_USER : MCCalculationTaskEndReason.FAILED_EXPRESSION;
            }
            // After a failed setup the result handler only shows the message and returns.
            if (mcObjPassed.rc == MCCalculationTaskEndReason.FAILED_EXPRESSION
             || mcObjPassed.rc == MCCalculationTaskEndReason.CANCELLED_BY_USER)
            {
                this.Dispatcher.Invoke(new showLaunchedActionWorkerResultDelegate(showLaunchedActionWorkerResult), mcObjPassed);
                return;
            }

            // Placeholder result with id MCUndef, kept when the numeric evaluation is skipped or
            // throws, so the result handler still finds a non-null result.
            mcObjPassed.result = new MCSymTab("NoResult");
            mcObjPassed.result.id = MCSymTab.MCExprId.MCUndef;
            if (false == cantSimplifyExclusive)
            {
                try
                {
                    mcObjPassed.result = mce_eval.eval(inFct, 0);
                }
                catch (Exception exc)
                {
                    mcObjPassed.outMessage = exc.Message;
                    // In numeric mode a failure ends the evaluation. In symbolic mode the message
                    // is kept in outMessage and rc stays END_REACHED, so the symbolic step still
                    // runs and its warning can quote the text.
                    if (false == symbolicChecked)
                    {
                        // If numeric, then throw exceptions as normal, if symbolic, use the plausibility check:
                        mcObjPassed.outMessageTitle = "Exception!";
                        mcObjPassed.rc = MCCalculationTaskEndReason.FAILED_EXPRESSION;
                    }
                    // Cancellation overrides either mode.
                    if (MCTask.isOperationCanceledException(exc))
                    {
                        mcObjPassed.rc = MCCalculationTaskEndReason.CANCELLED_BY_USER;
                    }
                }
            }
            // Numeric failure or cancellation ends here and the result is posted.
            if (mcObjPassed.rc == MCCalculationTaskEndReason.FAILED_EXPRESSION
             || mcObjPassed.rc == MCCalculationTaskEndReason.CANCELLED_BY_USER)
            {
                this.Dispatcher.Invoke(new showLaunchedActionWorkerResultDelegate(showLaunchedActionWorkerResult), mcObjPassed);
                return;
            }
            
            // Symbolic step: simplify the original function, rewrite the simplified result for the
            // plausibility check and compare its value with the numeric result.
            if (symbolicChecked)
            {
                try
                {
                    // prepare special classes:
                    MCExpressionSimplify mce_simpl = new MCExpressionSimplify(mce_eval);
                    MCExpressionPlausibility mce_plbt = new MCExpressionPlausibility(mce_eval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

                    // Simplifies the original function, not the numeric result.
                    mcObjPassed.resultOfSimplify = mce_simpl.simplify(inFct);
                    if (mcObjPassed.resultOfSimplify?.isScalar() ?? false)
                    {
                        // A scalar result is rewritten into a plausibility string from its
                        // simplified text.
                        mcObjPassed.resultStringOfPlausibility = mce_plbt.checkPlausibility(mcObjPassed.resultOfSimplify.simplified_Str);
                        if (false == cantSimplifyExclusive)
                        {
                            // The rewritten string is evaluated numerically for comparison, unless
                            // exclusive functions block it.
                            mcObjPassed.resultOfPlausibilityEval = mce_eval.eval(mcObjPassed.resultStringOfPlausibility, 0);

                            if (mcObjPassed.result?.isScalar() ?? false)
                            {
                                // A mismatch is either a non-zero result with deltaPrecision above
                                // 0.001, or a result below 1e-15 while the second value's absolute
                                // size exceeds 0.001; for example a numeric 0 against a second
                                // value of 0.002 counts as a mismatch.
                                if (((MCScalar.abs(mcObjPassed.result.mcScalar) >= Const_zero_Tolerance)
                                  && (MCVarious.deltaPrecision(mcObjPassed.result.mcScalar, mcObjPassed.resultOfPlausibilityEval.mcScalar) > Const_resultOfSimplifiedEval_diffTolerance))
                                 || (MCScalar.abs(mcObjPassed.result.mcScalar) < Const_zero_Tolerance
                                  && MCScalar.abs(mcObjPassed.resultOfPlausibilityEval.mcScalar) > Const_resultOfSimplifiedEval_diffTolerance))
                                {
                                    // found existing obvious exception in found result for the scalar!
                                    int stdExceptReasonCounter = 0;
                                    mcObjPassed.outMessage = "Es wurden bei der Berechnung des ersten originalen Ausdrucks"
                                                               + " und des neuen umgeformten Ausdrucks zwei voneinander abweichende Ergebnisse berechnet!\r\n"
                                                               + "[" + mcObjPassed.result.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] und\r\n["
                                                               + mcObjPassed.resultOfPlausibilityEval.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "]";
                                    // Each function found in the expression adds a numbered hint;
                                    // with an integral and a sqrt the integral hint is number 1
                                    // and the root hint number 2, starting "Eine andere".
                                    if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "Int"))
                                    {
                                        stdExceptReasonCounter++;
                                        mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Ist ein Integral berechnet worden,"
                                                                          + " so ist evtl. die Abweichung der Ergebnisse durch eine unzureichend genaue numerische Methode"
                                                                          + " oder unrealistische Werte zu erklären! Sie können die Methode und die Genauigkeit im Menüordner"
                                                                          + " \"Datei\"->\"Einstellungen\" ändern.";
                                    }
                                    if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "Sum")
                                     || !mce_eval.isReallyIndependentOf(inFct.fctStr, "Product"))
                                    {
                                        stdExceptReasonCounter++;
                                        mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Ist eine Summe oder ein Produkt berechnet worden,"
                                                                          + " so ist evtl. die Abweichung der Ergebnisse mit verschiedenen Einstellungen für numerische und symbolische Berechnungen zu erklären!"
                                                                          + " Ist also eine unterschiedliche Anzahl von Schritten eingestellt, dann könnten unterschiedliche Ergebnisse"
                                                                          + " mit divergierenden oder mit nur langsam konvergierenden Summen oder Produkten begründet sein. Dafür sind dann die Einstellungen für Summen"
                                                                          + " und Produkte im Menüordner \"Datei\"->\"Einstellungen\" zu prüfen.";
                                    }
                                    if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "sqr")
                                     || !mce_eval.isReallyIndependentOf(inFct.fctStr, "sqrt")
                                     || !mce_eval.isReallyIndependentOf(inFct.fctStr, "pow"))
                                    {
                                        stdExceptReasonCounter++;
                                        // When both values are complex and the numeric result is
                                        // within the tolerance of the conjugate of the second
                                        // value, the hint explains a conjugate result from a power
                                        // of a negative number; otherwise it explains a root with
                                        // the other sign.
                                        if (mcObjPassed.result.mcScalar.isComplex() && mcObjPassed.resultOfPlausibilityEval.mcScalar.isComplex()
                                         && MCVarious.deltaPrecision(mcObjPassed.result.mcScalar, MCScalar.conjugate(mcObjPassed.resultOfPlausibilityEval.mcScalar)) < Const_resultOfSimplifiedEval_diffTolerance)
                                        {
                                            mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Eine " + ((stdExceptReasonCounter > 1) ? "andere " : string.Empty) + "Möglichkeit ist es,"
                                                                              + " dass eine Potenz einer negativen Zahl umgeformt wurde und sich dadurch nach dem Vorgang ein zum ersten Ergebnis"
                                                                              + " neues konjugiert komplexes Ergebnis ergeben hat. Einfache Beispiele dafür sind\r\n"
                                                                              + "   pow(1/-0.5,1.4),   1/pow(-0.5,1.4)   und   pow(-0.5,-1.4),\r\n"
                                                                              + "die, wie jetzt hier, zum Teil zwei verschiedene, aber konjugiert komplexe Ergebnisse liefern."
                                                                              + " So etwas kann letztendlich tatsächlich durch symbolische Umformungen auftreten.";
                                        }
                                        else
                                        {
                                            mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Eine " + ((stdExceptReasonCounter > 1) ? "andere " : string.Empty) + "Möglichkeit ist es,"
                                                                              + " dass im ersten Durchgang eine positive Wurzel und im zweiten eine negative Wurzel berechnet wurde."
                                                                              + " Eine solche Abweichung kann durch einen Ausdruck wie z.B. sqrt(sqr(-x)) oder eines komplizierteren verursacht worden sein.";
                                        }
                                    }
                                    // With no recognised cause a general hint about the settings
                                    // is added instead.
                                    if (stdExceptReasonCounter == 0)
                                    {
                                        mcObjPassed.outMessage += "\r\n\nÜberprüfen Sie die \"Einstellungen\" auf eventuell ungenaue Methoden, Toleranzen oder andere Parameter, die Ungenauigkeiten verursachen könnten!";
                                    }
                                    mcObjPassed.outMessageTitle = "Warnung!";
                                    // WARNING makes the result handler show this text after the
                                    // result has been written.
                                    mcObjPassed.rc = MCCalculationTaskEndReason.WARNING;
                                }
                            }
                            else if (mcObjPassed.result == null)
                            {
                                mcObjPassed.outMessage = "Es trat bei der numerischen Berechnung des originalen Ausdrucks eine Fehlermeldung auf:\r\n\n"
                                                       + mcObjPassed.outMessage
                                                       + "\r\n\nJe nach Meldung sollte das bei dem soeben ermittelten symbolischen Ergebnis beachtet werden!";
                                mcObjPassed.outMessageTitle = "Warnung!";
                                mcObjPassed.rc = MCCalculationTaskEndReason.WARNING;
                            }
                        }
                    }
                    else if (mcObjPassed.resultOfSimplify?.isMatrix() ?? false)
                    {
                        // Matrix result: the plausibility check runs on the simplified matrix, and
                        // the simplified matrix itself is evaluated again below.
                        mce_plbt.checkPlausibility(mcObjPassed.resultOfSimplify.mcMat);
                        if (false == cantSimplifyExclusive)
                        {
                            mcObjPassed.resultOfPlausibilityEval = mce_eval.eval(mcObjPassed.resultOfSimplify.mcMat, 0);

                            if (mcObjPassed.result?.mcMat != null)
                            {
                                // Different dimensions are described in the message, without an
                                // element comparison.
                                if (mcObjPassed.result.mcMat.rows != mcObjPassed.resultOfPlausibilityEval.mcMat.rows
                                 || mcObjPassed.result.mcMat.columns != mcObjPassed.resultOfPlausibilityEval.mcMat.columns)
                                {
                                    mcObjPassed.outMessage = "Es wurden bei der Berechnung des ersten originalen Ausdrucks und des neuen umgeformten Ausdrucks"
                                                               + " zwei voneinander abweichende Ergebnisse berechnet!\r\n\n"
                                                               + "Die erste Berechnung lieferte eine Matrix der Dimension ["+ mcObjPassed.result.mcMat.rows + "," + mcObjPassed.result.mcMat.columns + "],\r\n"
                                                               + "die zweite eine Matrix der Dimension [" + mcObjPassed.resultOfPlausibilityEval.mcMat.rows + "," + mcObjPassed.resultOfPlausibilityEval.mcMat.columns + "]";
                                }
                                else
                                {
                                    // Same dimensions: compare element by element with the same
                                    // tolerance test as for scalars.
                                    int r = mcObjPassed.result.mcMat.rows;
                                    int c = mcObjPassed.result.mcMat.columns;
                                    int foundCount = 0, foundCountComplConjug = 0;
                                    // The loops run while foundCount is at most 5, so they end
                                    // right after the sixth mismatch.
                                    for (int ii = 0; ii < r && foundCount <= Const_maxMatrixElementsToShowInError; ii++)
                                    {
                                        for (int jj = 0; jj < c && foundCount <= Const_maxMatrixElementsToShowInError; jj++)
                                        {
                                            // Same zero and deviation test as for scalars, applied
                                            // to element [ii, jj].
                                            if ((MCScalar.abs(mcObjPassed.result.mcMat.m[ii, jj]) >= Const_zero_Tolerance
                                             && MCVarious.deltaPrecision(mcObjPassed.result.mcMat.m[ii, jj], mcObjPassed.resultOfPlausibilityEval.mcMat.m[ii, jj]) > Const_resultOfSimplifiedEval_diffTolerance)
                                             || (MCScalar.abs(mcObjPassed.result.mcMat.m[ii, jj]) < Const_zero_Tolerance
                                              && MCScalar.abs(mcObjPassed.resultOfPlausibilityEval.mcMat.m[ii, jj]) > Const_resultOfSimplifiedEval_diffTolerance))
                                            {
                                                // found existing obvious exception in found result for the matrix!
                                                if (mcObjPassed.result.mcMat.m[ii, jj].isComplex() && mcObjPassed.resultOfPlausibilityEval.mcMat.m[ii, jj].isComplex()
                                                 && MCVarious.deltaPrecision(mcObjPassed.result.mcMat.m[ii, jj], MCScalar.conjugate(mcObjPassed.resultOfPlausibilityEval.mcMat.m[ii, jj])) < Const_resultOfSimplifiedEval_diffTolerance)
                                                { foundCountComplConjug++; }

                                                // The first mismatch writes the header; positions
                                                // are shown 1-based.
                                                if (++foundCount == 1)
                                                    mcObjPassed.outMessage = "Es sind bei der Berechnung des ersten originalen Ausdrucks"
                                                                           + " und des neuen umgeformten Ausdrucks zwei voneinander abweichende Matrizen"
                                                                           + " als Ergebnis berechnet worden! Sie unterscheiden sich in ihren numerischen Werten in folgenden Elementen (1-basiert):\r\n";
                                                // The sixth mismatch adds "..." instead of its
                                                // values and ends the inner loop; the outer check
                                                // below ends the outer one.
                                                if (foundCount > Const_maxMatrixElementsToShowInError)
                                                {
                                                    mcObjPassed.outMessage += "\r\n...";
                                                    break;
                                                }
                                                mcObjPassed.outMessage += "\r\nElement [" + (ii + 1) + "," + (jj + 1) + "]: ["
                                                                 + mcObjPassed.result.mcMat.m[ii, jj].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] und ["
                                                                 + mcObjPassed.resultOfPlausibilityEval.mcMat.m[ii, jj].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "]";
                                            }
                                        }
                                        // Ends the outer loop as well once the cap has been
                                        // passed.
                                        if (foundCount > Const_maxMatrixElementsToShowInError)
                                            break;
                                    }

                                    if (foundCount > 0)
                                    {
                                        int stdExceptReasonCounter = 0;
                                        if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "Int"))
                                        {
                                            stdExceptReasonCounter++;
                                            mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Ist ein Integral berechnet worden,"
                                                                              + " so ist evtl. die Abweichung der Ergebnisse durch eine unzureichend genaue numerische Methode"
                                                                              + " oder unrealistische Werte zu erklären! Sie können die Methode und die Genauigkeit im Menüordner"
                                                                              + " \"Datei\"->\"Einstellungen\" ändern.";
                                        }
                                        if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "Sum")
                                         || !mce_eval.isReallyIndependentOf(inFct.fctStr, "Product"))
                                        {
                                            stdExceptReasonCounter++;
                                            mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Ist eine Summe oder ein Produkt berechnet worden,"
                                                                              + " so ist evtl. die Abweichung der Ergebnisse mit verschiedenen Einstellungen für numerische und symbolische Berechnungen zu erklären!"
                                                                              + " Ist also eine unterschiedliche Anzahl von Schritten eingestellt, dann könnten unterschiedliche Ergebnisse"
                                                                              + " mit divergierenden oder mit nur langsam konvergierenden Summen oder Produkten begründet sein. Dafür sind dann die Einstellungen für Summen"
                                                                              + " und Produkte im Menüordner \"Datei\"->\"Einstellungen\" zu prüfen.";
                                        }
                                        if (!mce_eval.isReallyIndependentOf(inFct.fctStr, "sqr")
                                         || !mce_eval.isReallyIndependentOf(inFct.fctStr, "sqrt")
                                         || !mce_eval.isReallyIndependentOf(inFct.fctStr, "pow"))
                                        {
                                            stdExceptReasonCounter++;
                                            // The conjugate hint is chosen when at least one
                                            // differing element was conjugate complex to its
                                            // partner.
                                            if (foundCountComplConjug > 0)
                                            {
                                                mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Eine " + ((stdExceptReasonCounter > 1) ? "andere " : string.Empty) + "Möglichkeit ist es,"
                                                                                  + " dass eine Potenz einer negativen Zahl umgeformt wurde und sich dadurch nach dem Vorgang ein zum ersten Ergebnis"
                                                                                  + " neues konjugiert komplexes Ergebnis ergeben hat. Einfache Beispiele dafür sind\r\n"
                                                                                  + "   pow(1/-0.5,1.4),   1/pow(-0.5,1.4)   und   pow(-0.5,-1.4),\r\n"
                                                                                  + "die, wie jetzt hier, zum Teil zwei verschiedene, aber konjugiert komplexe Ergebnisse liefern."
                                                                                  + " So etwas kann letztendlich tatsächlich durch symbolische Umformungen auftreten.";
                                            }
                                            else
                                            {
                                                mcObjPassed.outMessage += "\r\n\n" + stdExceptReasonCounter + ". Eine " + ((stdExceptReasonCounter > 1) ? "andere " : string.Empty) + "Möglichkeit ist es,"
                                                                                  + " dass im ersten Durchgang eine positive Wurzel und im zweiten eine negative Wurzel berechnet wurde."
                                                                                  + " Eine solche Abweichung kann durch einen Ausdruck wie z.B. sqrt(sqr(-x)) oder eines komplizierteren verursacht worden sein.";
                                            }
                                        }
                                        // For matrices the general hint about the settings is
                                        // always added after the specific ones.
                                        mcObjPassed.outMessage += "\r\n\nÜberprüfen Sie die \"Einstellungen\" auf eventuell ungenaue Methoden, Toleranzen oder andere Parameter, die die Ungenauigkeiten verursachen könnten!";
                                        mcObjPassed.outMessageTitle = "Warnung!";
                                        mcObjPassed.rc = MCCalculationTaskEndReason.WARNING;
                                    }
                                }
                            }
                            else if (mcObjPassed.result == null)
                            {
                                mcObjPassed.outMessage = "Es trat bei der numerischen Berechnung des originalen Ausdrucks eine Fehlermeldung auf:\r\n\n"
                                                       + mcObjPassed.outMessage
                                                       + "\r\n\nJe nach Meldung sollte das bei dem soeben ermittelten symbolischen Ergebnis beachtet werden!";
                                mcObjPassed.outMessageTitle = "Warnung!";
                                mcObjPassed.rc = MCCalculationTaskEndReason.WARNING;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Which step failed is judged from the fields still empty: no simplified
                    // result means the simplification failed, no plausibility string for a scalar
                    // means the rewrite failed, no plausibility value means its evaluation failed.
                    if (MCTask.isOperationCanceledException(exc))
                    {
                        mcObjPassed.rc = MCCalculationTaskEndReason.CANCELLED_BY_USER;
                    }
                    else if (mcObjPassed.resultOfSimplify == null)
                    {
                        mcObjPassed.outMessage = exc.Message + "\r\n\nFormel konnte nicht symbolisch umgerechnet werden!";
                        mcObjPassed.outMessageTitle = "Exception in simplification()!";
                        mcObjPassed.rc = MCCalculationTaskEndReason.EXCEPTION;
                    }
                    else if (mcObjPassed.resultStringOfPlausibility.Length == 0 && mcObjPassed.resultOfSimplify.id == MCSymTab.MCExprId.MCScalar)
                    {
                        mcObjPassed.outMessage = exc.Message + "\r\n\nFormel konnte nicht verarbeitet werden!";
                        mcObjPassed.outMessageTitle = "Exception in checkPlausibility()!";
                        mcObjPassed.rc = MCCalculationTaskEndReason.EXCEPTION;
                    }
                    else if (mcObjPassed.resultOfPlausibilityEval == null)
                    {
                        mcObjPassed.outMessage = exc.Message + "\r\n\nWert der Formel konnte nicht berechnet werden!";
                        mcObjPassed.outMessageTitle = "Exception in eval von checkPlausibility()!";
                        mcObjPassed.rc = MCCalculationTaskEndReason.EXCEPTION;
                    }
                }
            }
            // Posts the result; Invoke blocks this task until the UI thread has handled it.
            this.Dispatcher.Invoke(new showLaunchedActionWorkerResultDelegate(showLaunchedActionWorkerResult), mcObjPassed);
        }

        /// <summary>
        /// Delegate type used to run showLaunchedActionWorkerResult through Dispatcher.Invoke.
        /// </summary>
        private delegate void showLaunchedActionWorkerResultDelegate(MCLaunchObjPassed objPassed);

        /// <summary>
        /// Shows one evaluation on the UI thread: restores the input cursor, writes the result line
        /// to the output box and outListForFile, stores the value under the target name in the
        /// model and finally shows any warning or exception text.
        /// </summary>
        private void showLaunchedActionWorkerResult(MCLaunchObjPassed mcObjPassed)
        {
            try
            {
                // ab hier im GUI-Thread!

                this.dialogIsEnabled(true, MCTaskTypeInUse.LAUNCHED_ACTION_WORKER);

                // reading from obj_para:
                MCFct inFct = mcObjPassed.inFct;
                string targetStr = mcObjPassed.targetStr;

                MCSymTab result = mcObjPassed.result;

                MCSymTab resultOfSimplify = mcObjPassed.resultOfSimplify;
                string resultStringOfPlausibility = mcObjPassed.resultStringOfPlausibility;
                MCSymTab resultOfPlausibilityEval = mcObjPassed.resultOfPlausibilityEval;

                string outMessage = mcObjPassed.outMessage;
                string outMessageTitle = mcObjPassed.outMessageTitle;

                // Failed or cancelled evaluations only show their message; nothing is written.
                switch (mcObjPassed.rc)
                {
                    case MCCalculationTaskEndReason.FAILED_EXPRESSION:
                        System.Windows.MessageBox.Show(outMessage, outMessageTitle);
                        return;

                    case MCCalculationTaskEndReason.CANCELLED_BY_USER:
                        outMessage = "Berechnung abgebrochen!" + "\n" + "rc = [" + mcObjPassed.rc.ToString() + "]";
                        outMessageTitle = "Berechnungshinweis!";
                        System.Windows.MessageBox.Show(outMessage, outMessageTitle);
                        return;
                }

                // von hier aus im GUI-Thread wird der Ausgabe-String erzeugt und überprüft!

                MCOptions.MCMainOptionElement optElement = MCOptions.getMainOptionElement();

                // The kind of result is taken from the simplified result if there is one, else
                // from the plausibility value, else from the numeric result.
                MCSymTab.MCExprId lastRelevantResultId = result.id;
                if (resultOfSimplify != null)
                {
                    lastRelevantResultId = resultOfSimplify.id;
                }
                else if (resultOfPlausibilityEval != null)
                {
                    lastRelevantResultId = resultOfPlausibilityEval.id;
                }

                // Format used to shorten decimals to the number in the digits box.
                string cutDigitsFormat = MCExpression.getCutDigitFormat((int)numericUpDownDigits.Value);

                switch (lastRelevantResultId)
                {
                    case MCSymTab.MCExprId.MCScalar:
                        // Scalar result: the function is turned into a scalar function with the
                        // prepared target name.
                        inFct.mcFctType = MCFct.MCFctType.SCALAR;
                        inFct.targetName = MCExpression.getPreparedNameString(targetStr);
                        inFct.mcMat_result = new MCMat();
                        inFct.mcFctStr_result = string.Empty;
                        // Starts from a copy of the numeric scalar, or an empty scalar if none
                        // exists, and stores the plausibility string as its text value.
                        inFct.mcScalar_result = result?.mcScalar?.getCopy() ?? new MCScalar();
                        inFct.mcScalar_result.str_value = resultStringOfPlausibility;

                        MCOutElement outElement = new MCOutElement();
                        if (inFct.hasTarget())
                        {
                            outElement.lineStr = inFct.targetName + " = ";
                        }
                        // The output reads "target = expression", a line break, then "= value",
                        // shown symbolically when symbolic mode is on.
                        outElement.lineStr += inFct.fctStr + " \r\n= "
                                                + inFct.mcScalar_result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, mcObjPassed.symbolicChecked);
                        outElement.lineStr = MCExpression.cutDecimalsPrecision(outElement.lineStr, cutDigitsFormat);
                        // When the simplified form has a scalar value it is added as a further "=
                        // value" line, shown numerically.
                        if (resultOfPlausibilityEval?.isScalar() == true)
                        {
                            outElement.lineStr = outElement.lineStr + "\r\n= "
                                                                    + resultOfPlausibilityEval.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        }

                        // Record and display are extended together, so a later save holds exactly
                        // what is shown.
                        outListForFile.Add(outElement);
                        this.rtbOut_addLineElement(outElement);
                        this.scrView_rtbOut.ScrollToEnd();
                        savedFlag = false;

                        string str2 = string.Empty;
                        // For a complex result, readable real and imaginary parts are combined
                        // with the plus operation, so the symbolic string can be compared with it
                        // below.
                        if (inFct.mcScalar_result.isComplex())
                        {
                            string str_re = new MCScalar(inFct.mcScalar_result.z_value.Real).getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                            string str_im = new MCScalar(inFct.mcScalar_result.z_value.Imaginary).getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                            MCExpression.doOperation(out str2, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str_im + "*i", str_re);
                        }

                        if (resultStringOfPlausibility.Length > 0)
                        {
                            // When the symbolic string is not a plain number (real case) or
                            // differs from the combined complex text, the symbolic form is kept:
                            // it is stored as a function under the target, and break skips storing
                            // a scalar.
                            if ((inFct.mcScalar_result.isReal() && (false == MCExpression.isSingleNumber(resultStringOfPlausibility, out double _)))
                             || (inFct.mcScalar_result.isComplex() && (0 != string.Compare(str2, resultStringOfPlausibility))))
                            {
                                // ersetze bisherigen Wert, der evtl. ein Überschreiber war, durch Zielwert:
                                if (resultOfPlausibilityEval?.isScalar() == true)
                                {
                                    inFct.mcScalar_result = resultOfPlausibilityEval.mcScalar.getCopy();
                                }
                                inFct.mcScalar_result.str_value = resultStringOfPlausibility;

                                MCFct temporaryTargetedFct = new MCFct(inFct.targetName, inFct.mcScalar_result.str_value); // fctStr identisch mit str_value einer scalarFct, s.o.
                                // Stored only when a target name exists and the validation against
                                // the model's lists passes.
                                if ((temporaryTargetedFct.name.Length > 0) && MCVarious.validationCheck(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, temporaryTargetedFct))
                                {
                                    MCVarious.MCReg mr = MCVarious.placeMCFctInList(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, temporaryTargetedFct);
                                    this.updateDataGrid_Fct(this.mcAnaModel.mcFctList);
                                    // Only grids whose lists were changed by the placement are
                                    // rebuilt.
                                    if (mr.scalarListChanged) this.updateDataGrid_Scalar(this.mcAnaModel.mcScalarList);
                                    if (mr.matListChanged) this.updateDataGrid_Matrix(this.mcAnaModel.mcMatList);
                                }
                                break;
                            }
                        }

                        if (result?.mcScalar != null)
                        {
                            // The scalar takes the target name; without a target the name is empty
                            // and nothing is stored.
                            inFct.mcScalar_result.name = inFct.targetName;       // Größen wie pi, x oder y sind hoffentlich als name gar nicht überschreibbar und somit müssen die Zielnamen überprüft werden!
                            if ((inFct.mcScalar_result.name.Length > 0) && MCVarious.validationCheck(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, inFct.mcScalar_result))
                            {
                                MCVarious.MCReg mr = MCVarious.placeMCScalarInList(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, inFct.mcScalar_result);
                                this.updateDataGrid_Scalar(this.mcAnaModel.mcScalarList);
                                if (mr.matListChanged) this.updateDataGrid_Matrix(this.mcAnaModel.mcMatList);
                                if (mr.fctListChanged) this.updateDataGrid_Fct(this.mcAnaModel.mcFctList);
                            }
                        }

                        break;

                    case MCSymTab.MCExprId.MCMatrix:
                        // Matrix result: the function is turned into a matrix function with the
                        // prepared target name.
                        inFct.mcFctType = MCFct.MCFctType.MATRIX;
                        inFct.targetName = MCExpression.getPreparedNameString(targetStr);
                        inFct.mcScalar_result = new MCScalar();
                        inFct.mcFctStr_result = string.Empty;
                        // The simplified matrix is preferred, then the numeric one, else an empty
                        // matrix.
                        if (resultOfSimplify?.id == MCSymTab.MCExprId.MCMatrix)
                        {
                            inFct.mcMat_result = resultOfSimplify.mcMat;
                        }
                        else if (result?.mcMat != null)
                        {
                            inFct.mcMat_result = result.mcMat;
                        }
                        else { inFct.mcMat_result = new MCMat(); }

                        outElement = new MCOutElement();
                        if (inFct.hasTarget())
                            outElement.lineStr = inFct.targetName + " = " + inFct.fctStr + " = ";
                        else
                            outElement.lineStr = inFct.fctStr + " = ";
                        outElement.lineStr = MCExpression.cutDecimalsPrecision(outElement.lineStr, cutDigitsFormat);
                        outElement.rows = inFct.mcMat_result.rows;
                        // Columns are capped at Const_maxMatrixColumnsInRtbOut, so a 3x12 result
                        // is rendered as a 3x10 table.
                        outElement.columns = Math.Min(inFct.mcMat_result.columns, Const_maxMatrixColumnsInRtbOut);
                        // A result with zero rows or columns gets no table, only the text line.
                        if (outElement.containsTable())
                        {
                            outElement.cell = new string[outElement.rows][];
                            for (int ii = 0; ii < outElement.rows; ii++)
                            {
                                outElement.cell[ii] = new string[outElement.columns];
                            }

                            for (int ii = 0; ii < outElement.rows; ii++)
                            {
                                for (int jj = 0; jj < outElement.columns; jj++)
                                {
                                    // Each cell is formatted at display precision, symbolically in
                                    // symbolic mode, then shortened to the chosen digits.
                                    string val = inFct.mcMat_result.m[ii, jj].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, mcObjPassed.symbolicChecked);
                                    outElement.cell[ii][jj] = MCExpression.cutDecimalsPrecision(val, cutDigitsFormat);
                                }
                            }
                        }

                        outListForFile.Add(outElement);
                        this.rtbOut_addLineElement(outElement);
                        this.scrView_rtbOut.ScrollToEnd();
                        savedFlag = false;

                        // The matrix takes the target name; without a target it is not stored.
                        inFct.mcMat_result.name = inFct.targetName;         // Größen wir pi, x, y sind hoffentlich als name gar nicht überschreibbar und somit müssen die Zielnamen überprüft werden!
                        if ((inFct.mcMat_result.name.Length > 0) && MCVarious.validationCheck(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, inFct.mcMat_result))
                        {
                            MCVarious.MCReg mr = MCVarious.placeMCMatInList(this.mcAnaModel.mcScalarList, this.mcAnaModel.mcMatList, this.mcAnaModel.mcFctList, inFct.mcMat_result);
                            this.updateDataGrid_Matrix(this.mcAnaModel.mcMatList);
                            if (mr.scalarListChanged) this.updateDataGrid_Scalar(this.mcAnaModel.mcScalarList);
                            if (mr.fctListChanged) this.updateDataGrid_Fct(this.mcAnaModel.mcFctList);
                        }

                        break;

                    // A determined function produces no output here.
                    case MCSymTab.MCExprId.MCFctDetermined:
                        break;
                }

                // Messages left by the worker: WARNING and EXCEPTION are shown after the result
                // has been written.
                switch (mcObjPassed.rc)
                {
                    case MCCalculationTaskEndReason.UNDEF:
                        outMessage = "Berechnung aus unbekanntem Grund beendet!" + "\n" + "rc = [" + mcObjPassed.rc.ToString() + "]";
                        outMessageTitle = "Berechnungshinweis!";
                        break;

                    case MCCalculationTaskEndReason.ERROR_IN_DATA:
                        outMessage = "Berechnung wegen unvollständigen Daten abgebrochen!" + "\n" + "rc = [" + mcObjPassed.rc.ToString() + "]";
                        outMessageTitle = "Berechnungshinweis!";
                        break;

                    case MCCalculationTaskEndReason.WARNING:
                        System.Windows.MessageBox.Show(outMessage, outMessageTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;

                    case MCCalculationTaskEndReason.EXCEPTION:
                        System.Windows.MessageBox.Show(outMessage, outMessageTitle);
                        break;
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        // FileIO

        public enum MCAnalysisFileFid
        {
            /// <summary>
            /// Negative tags mark headers (drag-and-drop version, code version, file version),
            /// positive ones the content sections, and 999 ends the stream.
            /// </summary>
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_MCANA_CODE_VERSION = -2,
            FID_MCANA_FILE_VERSION = -1,

            FID_MCANA_ANALYSIS_MODEL = 1,
            FID_MCANA_INPUT_RTB,
            FID_MCANA_OUTPUT_RTB,

            FID_END = 999
        };

        private enum RalneMexFileFid
        {
            /// <summary>
            /// Tags of a RalneMex buffer; the drag-and-drop version, code version and end tags
            /// share their values with MCAnalysisFileFid, so both kinds of buffer can start the
            /// same way.
            /// </summary>
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_RALNEMEX_CODE_VERSION = -2,
            FID_RALNEMEX_FILE_VERSION = -1,

            FID_RALNEMEX_MODEL = 1,

            FID_END = 999
        };

        /// <summary>
        /// Tags inside the input and output sections: FID_OUT_ELEMENT introduces one output
        /// element, the small values mark the parts of an element, and 999 closes a section or
        /// element.
        /// </summary>
        public enum MCRtbFid
        {
            FID_END = 999,

            FID_OUT_ELEMENT = 100,

            FID_LINESTR = 1,
            FID_TABLE,
            FID_TABLE_DIM_ROWS,
            FID_TABLE_DIM_COLS,
            FID_TABLE_CELLS
        };

        /// <summary>
        /// One output result: its text line and an optional table of cell strings, kept so the
        /// output box can be saved and rebuilt.
        /// </summary>
        private class MCOutElement
        {
            public string lineStr;
            public string[][] cell;
            public int rows;
            public int columns;

            public MCOutElement()
            {
                this.lineStr = string.Empty;
                this.cell = null;
                this.rows = 0;
                this.columns = 0;
            }

            /// <summary>
            /// A table exists only when both dimensions are positive.
            /// </summary>
            public bool containsTable()
            {
                return (this.rows > 0 && this.columns > 0);
            }

            /// <summary>
            /// Writes text, then table marker, rows, columns, cells marker, then rows times columns
            /// strings if a table exists, and closes with FID_END; for a 2x3 table six cell strings
            /// follow the marker.
            /// </summary>
            public void writeToFile(BinaryWriter binWriter)
            {
                binWriter.Write((int)MCRtbFid.FID_LINESTR);
                binWriter.Write(this.lineStr);

                binWriter.Write((int)MCRtbFid.FID_TABLE);
                binWriter.Write((int)MCRtbFid.FID_TABLE_DIM_ROWS);
                binWriter.Write(this.rows);
                binWriter.Write((int)MCRtbFid.FID_TABLE_DIM_COLS);
                binWriter.Write(this.columns);
                binWriter.Write((int)MCRtbFid.FID_TABLE_CELLS);
                if (this.containsTable())
                {
                    for (int ii = 0; ii < this.rows; ii++)
                    {
                        for (int jj = 0; jj < this.columns; jj++)
                        {
                            binWriter.Write(this.cell[ii][jj]);
                        }
                    }
                }

                binWriter.Write((int)MCRtbFid.FID_END);
            }

            /// <summary>
            /// Reads the parts of one element until its FID_END. Cells are read only when rows and
            /// columns are already set, so the dimension tags must come before the cells tag, as
            /// writeToFile writes them. An unknown tag returns false.
            /// </summary>
            public bool readFromFile(BinaryReader binReader)
            {
                for (MCRtbFid actFid = (MCRtbFid)binReader.ReadInt32(); actFid != MCRtbFid.FID_END; actFid = (MCRtbFid)binReader.ReadInt32())
                {
                    switch (actFid)
                    {
                        // The table marker itself carries no data.
                        case MCRtbFid.FID_TABLE:
                            break;

                        case MCRtbFid.FID_END:
                            break;

                        case MCRtbFid.FID_LINESTR:
                            this.lineStr = binReader.ReadString();
                            break;

                        case MCRtbFid.FID_TABLE_DIM_ROWS:
                            this.rows = binReader.ReadInt32();
                            break;

                        case MCRtbFid.FID_TABLE_DIM_COLS:
                            this.columns = binReader.ReadInt32();
                            break;

                        case MCRtbFid.FID_TABLE_CELLS:
                            // The jagged array is allocated first, then filled row by row in the
                            // order writeToFile wrote it.
                            if (this.containsTable())
                            {
                                this.cell = new string[this.rows][];
                                for (int ii = 0; ii < this.rows; ii++)
                                {
                                    this.cell[ii] = new string[this.columns];
                                }

                                for (int ii = 0; ii < this.rows; ii++)
                                {
                                    for (int jj = 0; jj < this.columns; jj++)
                                    {
                                        this.cell[ii][jj] = binReader.ReadString();
                                    }
                                }
                            }
                            break;

                        default:
                            return false;
                    }
                }

                return true;
            }
        };

        /// <summary>
        /// Writes every non-empty line of the input box as a FID_LINESTR entry followed by FID_END;
        /// blank lines are not saved.
        /// </summary>
        public void rtbIn_writeToFile(BinaryWriter binWriter)
        {
            char[] charArray = new char[] { '\r', '\n' };
            // Splitting on both CR and LF with empty entries removed, so a "\r\n" pair does not
            // produce an empty line.
            string[] allLinesStrArr = new TextRange(this.rtbIn.Document.ContentStart, this.rtbIn.Document.ContentEnd).Text.Split(charArray, StringSplitOptions.RemoveEmptyEntries);
            foreach (string readInLine in allLinesStrArr)
            {
                binWriter.Write((int)MCRtbFid.FID_LINESTR);
                // Text up to and including the first tab is dropped, as in launch_eval; a line
                // without a tab is kept whole.
                binWriter.Write(readInLine.Substring(readInLine.IndexOf('\t') + 1));
            }
            binWriter.Write((int)MCRtbFid.FID_END);
        }

        /// <summary>
        /// Appends each stored line as a new list item after the items already present; callers
        /// decide whether the list is cleared first. An unknown tag returns false.
        /// </summary>
        public bool rtbIn_readFromFile(BinaryReader binReader)
        {
            // FileFid-Read

            for (MCRtbFid actFid = (MCRtbFid)binReader.ReadInt32(); actFid != MCRtbFid.FID_END; actFid = (MCRtbFid)binReader.ReadInt32())
            {
                switch (actFid)
                {
                    case MCRtbFid.FID_END:
                        break;

                    // beginne bei EingabeRtb_Code
                    case MCRtbFid.FID_LINESTR:
                        string lineStr = binReader.ReadString();
                            Paragraph paragraph = new Paragraph();
                            paragraph.Inlines.Add(new Run(lineStr));
                            ListItem item = new ListItem(paragraph);
                            this.inList.ListItems.Add(item);
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes every entry of outListForFile behind its own FID_OUT_ELEMENT tag, then FID_END.
        /// </summary>
        public void rtbOut_writeToFile(BinaryWriter binWriter)
        {
            foreach (MCOutElement outElement in this.outListForFile)
            {
                binWriter.Write((int)MCRtbFid.FID_OUT_ELEMENT);
                outElement.writeToFile(binWriter);
            }
            binWriter.Write((int)MCRtbFid.FID_END);
        }

        /// <summary>
        /// Reads output elements and appends them to outListForFile; the caller renders them. An
        /// unknown tag returns false.
        /// </summary>
        public bool rtbOut_readFromFile(BinaryReader binReader)
        {
            bool ret_flagOk = true;

            // FileFid-Read

            for (MCRtbFid actFid = (MCRtbFid)binReader.ReadInt32(); actFid != MCRtbFid.FID_END; actFid = (MCRtbFid)binReader.ReadInt32())
            {
                switch (actFid)
                {
                    case MCRtbFid.FID_END:
                        break;

                    // beginne mit OutElement
                    case MCRtbFid.FID_OUT_ELEMENT:
                            MCOutElement outElement = new MCOutElement();
                            // ret_flagOk reflects the element read last, and only successfully
                            // read elements are appended.
                            ret_flagOk = outElement.readFromFile(binReader);
                            if (ret_flagOk)
                            {
                                this.outListForFile.Add(outElement);
                            }
                        break;

                    default:
                        return false;
                }
            }

            return ret_flagOk;
        }

        // runtime-Richtext-interfaces:

        // Restlichen Programm - Rich_Text_Interfaces im RadioMenü
        private void rtbIn_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Assigns only when the flag is still true, so the title is not rebuilt on every
            // keystroke.
            if (savedFlag) savedFlag = false;
        }

        private void rtbIn_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ctrl+Enter adds a line break without evaluating; plain Enter evaluates the current line
        /// and moves on, adding a new last line when needed.
        /// </summary>
        private void rtbIn_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    savedFlag = false;

                    // A paragraph break is inserted at the end of the selection and the caret
                    // moves down to the new line.
                    this.rtbIn.Selection.End.InsertParagraphBreak();
                    EditingCommands.MoveDownByParagraph.Execute(null, rtbIn);
                }
                else if (e.Key == Key.Enter && e.IsRepeat == false)
                {
                    savedFlag = false;

                    // acquire cursor position in line:
                    this.launch_eval();

                    // test trailing line for 2 possible chars only!
                    FlowDocument myFlowDoc = this.rtbIn.Document;
                    // Text from the end of the current line to the end of the document; at most
                    // two characters means the current line is the last one.
                    TextRange tLine = new TextRange(this.rtbIn.Selection.End.Paragraph.ContentEnd, myFlowDoc.ContentEnd);

                    if (tLine.Text.Length <= 2)
                    {
                        ListItem newItem = new ListItem(new Paragraph());
                        // A new empty line is added only after the last line, so Enter on an
                        // earlier line does not insert one.
                        inList.ListItems.Add(newItem);
                    }

                    // The caret moves down to the next line in either case.
                    EditingCommands.MoveDownByParagraph.Execute(null, rtbIn);
                }
            }
            catch (Exception exception)
            {
                showStdExceptionMessage(exception);
            }
        }

        // Einfügen der Initialzeile mit den Grundbefehlen im RTBOut:
        private void rtbOut_Reset()
        {
            // Replaces the output document, attaches a fresh output list and a new outListForFile,
            // so display and record start empty together.
            this.rtbOut.Document = new FlowDocument();
            this.rtbOut.Document.LineHeight = 20;     // <-> kein Abstand? 20,22,24 sind sekundär der schönste Abstand, wenn Tex als Formelausdruck eingebracht wird
            this.rtbOut_ListAttach();
            // A new list object, so the elements already saved in the old one are not touched.
            this.outListForFile = null;
            this.outListForFile = new List<MCOutElement>();
        }

        // Einfügen der Initialzeile mit den Grundbefehlen im RTBIn:
        private void rtbIn_Reset()
        {
            // Replaces the input document and attaches a new list with one empty line.
            this.rtbIn.Document = new FlowDocument();
            this.rtbIn.Document.LineHeight = 20;     // <-> kein Abstand? 20,22,24 sind sekundär der schönste Abstand, wenn Tex als Formelausdruck eingebracht wird
            this.rtbIn_ListAttach();
        }

        // Anfügen der Liste an RTBIn und generieren der ersten Zeile
        private void rtbIn_ListAttach()
        {
            // The list starts with one empty item so the caret has a line to type into.
            inList = new System.Windows.Documents.List();
            inList.MarkerStyle = TextMarkerStyle.Disc;
            ListItem iListItem = new ListItem(new Paragraph());
            inList.ListItems.Add(iListItem);
            rtbIn.Document.Blocks.Add(inList);
        }

        // Anfügen der Liste an RTBOut
        private void rtbOut_ListAttach()
        {
            // The output list starts empty; rtbOut_addLineElement adds one item per result.
            outList = new System.Windows.Documents.List();
            outList.MarkerStyle = TextMarkerStyle.Disc;

            // The list is the only block of the new output document.
            rtbOut.Document.Blocks.Add(outList);
        }

        // Hinzufügen einer Ausgabezeile
        private void rtbOut_addLineElement(MCOutElement mcOutElement)
        {
            //Text (optional)
            Paragraph paragraph = new Paragraph();
            // The text line is always added, even when it is empty.
            paragraph.Inlines.Add(new Run(mcOutElement.lineStr));
            //table (optional)
            if (mcOutElement.containsTable())
            {
                // The table is built with one column per stored column and one row per stored row.
                Table table = new Table();
                TableColumn[] column = new TableColumn[mcOutElement.columns];
                TableRowGroup group = new TableRowGroup();
                TableRow[] row = new TableRow[mcOutElement.rows];
                for (int ii = 0; ii < mcOutElement.columns; ii++)
                {
                    column[ii] = new TableColumn();
                    // Every column gets a fixed width of 165.
                    column[ii].Width = new GridLength(165);
                    table.Columns.Add(column[ii]);
                }
                
                group = new TableRowGroup();
                row = new TableRow[mcOutElement.rows];
                for (int ii = 0; ii < mcOutElement.rows; ii++)
                {
                    row[ii] = new TableRow();
                    for (int jj = 0; jj < mcOutElement.columns; jj++)
                    {
                        // Each cell holds one centred string with a dark grey border.
                        TableCell tc = new TableCell(new Paragraph(new Run(mcOutElement.cell[ii][jj])));
                        tc.TextAlignment = System.Windows.TextAlignment.Center;
                        tc.BorderThickness = new Thickness(1);
                        tc.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                        row[ii].Cells.Add(tc);
                    }
                    group.Rows.Add(row[ii]);
                }
                table.RowGroups.Add(group);
                // The table sits in a figure inside the paragraph, as wide as the output box and
                // anchored to the top of the paragraph.
                Figure fig = new Figure(table);
                fig.Width = new System.Windows.FigureLength(this.rtbOut.Width);
                fig.HorizontalAnchor = new System.Windows.FigureHorizontalAnchor();
                fig.VerticalAnchor = System.Windows.FigureVerticalAnchor.ParagraphTop;
                paragraph.Inlines.Add(fig);
            }

            // One list item per result, in the order results are added.
            ListItem item = new ListItem(paragraph);
            outList.ListItems.Add(item);
        }

        #region RTB_FileIO

        // Methoden zum Laden und Speichern eines RTB
        private void rtb_Export(System.Windows.Controls.RichTextBox rtb)
        {
            // Saves the selected text of the box, or all of it when nothing is selected, as RTF or
            // plain text by the filter chosen in the dialog.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "RTF-Dateien|*.rtf|Text-Dateien|*.txt";
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string dataFormat = null;

                    switch (dialog.FilterIndex)
                    {
                        case 1:
                            dataFormat = DataFormats.Rtf;
                            break;
                        case 2:
                            dataFormat = DataFormats.Text;
                            break;
                        case 3:
                            dataFormat = DataFormats.Xaml;
                            break;
                    }
                    // An empty selection falls back to the whole document.
                    TextRange range = new TextRange(rtb.Selection.Start, rtb.Selection.End);
                    if (range.IsEmpty)
                    {
                        range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                    }
                    // FileMode.Create overwrites an existing file.
                    using (FileStream fStream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        range.Save(fStream, dataFormat);
                    }
                }
                catch (Exception exception)
                {
                    showStdExceptionMessage(exception);
                }
            }
        }

        /// <summary>
        /// Loads a file into the box, replacing the whole document content; the format follows the
        /// chosen filter.
        /// </summary>
        private void rtb_Import(System.Windows.Controls.RichTextBox rtb)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "RTF-Dateien|*.rtf|Text-Dateien|*.txt|XAML-Dateien|*.xaml|Alle Dateien|*.*";
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string dataFormat = null;

                    switch (dialog.FilterIndex)
                    {
                        case 1:
                            dataFormat = DataFormats.Rtf;
                            break;
                        case 2:
                            dataFormat = DataFormats.Text;
                            break;
                        case 3:
                            dataFormat = DataFormats.Xaml;
                            break;
                        // The "all files" filter reads the file as plain text.
                        case 4:
                            dataFormat = DataFormats.Text;
                            break;
                    }
                    FlowDocument mcFlowDoc = rtb.Document;

                    // The range spans the whole document, so loading replaces everything in it.
                    TextRange range = new TextRange(mcFlowDoc.ContentStart, mcFlowDoc.ContentEnd);

                    using (FileStream fStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.ReadWrite))
                    {
                        range.Load(fStream, dataFormat);
                    }
                }
                catch (Exception exception)
                {
                    showStdExceptionMessage(exception);
                }
            }
        }

        #endregion
    }
}
