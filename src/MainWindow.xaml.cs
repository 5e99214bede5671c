/*
 * Main window of a project editor. It creates one Project, makes it the data context for the XAML
 * bindings, and routes command handlers (new, open, save, save as, refresh, CSV import, about,
 * personality store folder) to that Project. Open and save failures are caught and shown in modal
 * error windows, and the view model for each window is picked by exception type. New, Open and
 * window closing all call PromptToSaveChanges first. That method can save through the shared Save
 * method, and it returns Cancel to stop its caller. The window's bounds are restored from user
 * settings in the constructor and written back when it closes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;
using Ixvelor.Migrate7.InjectionMapper.UI;
using Ixvelor.Migrate7.InjectionMapper.ViewModel;
using Path = System.IO.Path;

namespace Ixvelor.Migrate7.InjectionMapper {
    public partial class MainWindow : Window {

        #region Constructor

        public MainWindow() {
            InitializeComponent();

            // Bindings resolve against Project, so it is created and set as DataContext here,
            // before any command handler reads it through the Project property.
            Project = new Project();
            DataContext = Project;

            BrandingExtensions.SetBrandedIcon(this);

            // Called in the constructor so that the stored bounds, or the centring fallback, take
            // effect before the window is first shown.
            RestoreWindowPosition();
        }

        #endregion

        #region Properties

        Project Project { get; set; }

        #endregion

        #region Methods

        #region Command Bindings

        // Lets the user choose the personality store root folder
        void OnBrowseForPersonalityStore(object sender, ExecutedRoutedEventArgs e) {
            // The WinForms folder browser sits in a using block so it is disposed, and it opens
            // with the current personality root preselected.
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog()) {
                dialog.SelectedPath = Project.PersonalityRoot;
                dialog.Description = Properties.Resources.MainWindow_SelectPersonalityStorePrompt;
                // The root changes only on OK, so cancelling keeps the previous folder.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    Project.PersonalityRoot = dialog.SelectedPath;
                }
            }
        }

        void OnNewFile(object sender, ExecutedRoutedEventArgs e) {
            //  if the current project has unsaved changes, ask if they want to save
            if (PromptToSaveChanges() == MessageBoxResult.Cancel) {
                // Cancel means the user backed out or the requested save did not happen, so the
                // current project is left untouched.
                return;
            }
            Project.StartNew();
        }

        void OnOpen(object sender, ExecutedRoutedEventArgs e) {
            //  if the current project has unsaved changes, ask if they want to save
            if (PromptToSaveChanges() == MessageBoxResult.Cancel) {
                return;
            }

            // show the open file dialog
            var dialog = new OpenFileDialog() {
                Filter = Properties.Resources.Project_FileTypes,
                DefaultExt = Properties.Resources.Project_DefaultExtension,
                Title = Properties.Resources.Project_OpenDialogTitle,
                CheckFileExists = true,
                CheckPathExists = true
            };

            // ShowDialog returns bool?, so comparing with true treats both false and null as a
            // cancelled dialog.
            if (dialog.ShowDialog(this) == true) {
                try {
                    // Each failure opens a modal error window owned by this one, with a view model
                    // picked by exception type. The catch-all Exception handler has to stay last
                    // so the specific handlers above it are reached.
                    Project.Open(dialog.FileName);
                }
                catch (XmlException ex) {
                    var dialogWindow = new FileOpenErrorWindow() {
                        DataContext = new XmlErrorViewModel(dialog.FileName, ex),
                        Owner = this
                    };
                    dialogWindow.ShowDialog();
                }
                catch (XmlSchemaValidationException ex) {
                    var dialogWindow = new FileOpenErrorWindow() {
                        DataContext = new SchemaErrorViewModel(dialog.FileName, ex),
                        Owner = this
                    };
                    dialogWindow.ShowDialog();
                }
                catch (UnauthorizedAccessException ex) {
                    var dialogWindow = new FileOpenErrorWindow() {
                        DataContext = new FileAccessErrorViewModel(dialog.FileName, ex) { ErrorTitle = Properties.Resources.MappingFileOpenErrorTitle },
                        Owner = this
                    };
                    dialogWindow.ShowDialog();
                }
                catch (IOException ex) {

                    var dialogWindow = new FileOpenErrorWindow() {
                        DataContext = new FileIoErrorViewModel(dialog.FileName, ex) { ErrorTitle = Properties.Resources.MappingFileOpenErrorTitle },
                        Owner = this
                    };
                    dialogWindow.ShowDialog();
                }
                catch (Exception ex) {
                    var dialogWindow = new FileOpenErrorWindow() {
                        DataContext = new GenericFileOpenErrorViewModel(dialog.FileName, ex),
                        Owner = this
                    };
                    dialogWindow.ShowDialog();
                }
            }
        }

        void OnSave(object sender, ExecutedRoutedEventArgs e) {
            // if the file has not been set, show a save file dialog
            if (!Project.HasFilePath) {
                var filePath = AskForSaveFilePath();
                if (filePath != null) {
                    Save(filePath);
                }
            }
            else {
                Save(Project.FilePath);
            }
        }

        void OnSaveAs(object sender, ExecutedRoutedEventArgs e) {
            // show a save file dialog
            var filePath = AskForSaveFilePath();
            if (filePath != null) {
                Save(filePath);
            }
        }

        /// <summary>
        /// Shows the save file dialog for a project file
        /// </summary>
        /// <returns>The chosen file path, or null if the dialog was cancelled</returns>
        string AskForSaveFilePath() {
            var dialog = new SaveFileDialog() {
                Filter = Properties.Resources.Project_FileTypes,
                DefaultExt = Properties.Resources.Project_DefaultExtension,
                Title = Properties.Resources.Project_SaveDialogTitle
            };

            // Returns null on cancel, and OnSave, OnSaveAs and PromptToSaveChanges all treat null
            // as "do not save".
            return (dialog.ShowDialog(this) == true) ? dialog.FileName : null;
        }


        void OnRefresh(object sender, ExecutedRoutedEventArgs e) {
            Project.Refresh();
            // Marks the routed command as handled so it stops bubbling past this window.
            e.Handled = true;
        }

        void OnCanRefresh(object sender, CanExecuteRoutedEventArgs e) {
            // If Project has not been assigned yet, the null-conditional yields false and Refresh
            // stays disabled.
            e.CanExecute = Project?.CanRefresh ?? false;
        }

        void OnImportCsv(object sender, ExecutedRoutedEventArgs e) {
            // show the open file dialog
            var dialog = new OpenFileDialog() {
                Filter = Properties.Resources.Project_ImportFileTypes,
                DefaultExt = Properties.Resources.Project_DefaultImportExtension,
                Title = Properties.Resources.Project_ImportCsvDialogTitle,
                CheckFileExists = true,
                CheckPathExists = true
            };

            if (dialog.ShowDialog(this) == true) {
                // Item1 = 0 selects the none-imported message. Otherwise a positive Item2 selects
                // the partial message with both counts, and if Item2 is not positive the
                // all-imported message is shown. For example, (5, 2) shows the partial message
                // with 5 and 2, and (5, 0) shows the all-imported message with 5.
                var count = Project.ImportCsv(dialog.FileName);
                if (count.Item1 == 0) {
                    MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Properties.Resources.ImportResult_NoneImported, dialog.FileName), Properties.Resources.MainWindow_ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (count.Item2 > 0) {
                    MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Properties.Resources.ImportResult_SomeImported, count.Item1, count.Item2, dialog.FileName), Properties.Resources.MainWindow_ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else {
                    MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Properties.Resources.ImportResult_AllImported, count.Item1, dialog.FileName), Properties.Resources.MainWindow_ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        void OnAbout(object sender, ExecutedRoutedEventArgs e) {
            new AboutBox() {
                Owner = this
            }.ShowDialog();
            // Runs after the modal About box closes, so the command counts as handled only once
            // the user dismisses it.
            e.Handled = true;
        }

        #endregion

        /// <summary>
        ///     Prompts the user to save unsaved project changes
        /// </summary>
        /// <returns>The message box result</returns>
        protected MessageBoxResult PromptToSaveChanges() {
            if (Project.HasUnsavedChanges) {
                // Yes is the default button. The file name comes from FilePath, so a project
                // without a path shows whatever GetFileName returns for it.
                var result = MessageBox.Show(
                    string.Format(
                        CultureInfo.CurrentUICulture,
                        Properties.Resources.MainWindow_SaveChangesPrompt,
                        Path.GetFileName(Project.FilePath)),
                    Properties.Resources.MainWindow_ApplicationName,
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);

                if (result == MessageBoxResult.Yes) {
                    // A project that has never been saved asks for its file first, as Save does.
                    var filePath = Project.HasFilePath ? Project.FilePath : AskForSaveFilePath();
                    if (filePath == null) {
                        return MessageBoxResult.Cancel;
                    }

                    // If the user chose to save but the save failed or the dialog was cancelled,
                    // Cancel is returned so the caller stops. Otherwise the unsaved changes would
                    // be discarded.
                    return (Save(filePath) ? result : MessageBoxResult.Cancel);
                }
                // No or Cancel passes straight through. On No the caller goes on and drops the
                // unsaved changes.
                return result;
            }

            // When nothing is unsaved no prompt appears, and Yes is returned so callers proceed as
            // if the user had agreed.
            return MessageBoxResult.Yes;
        }

        /// <summary>
        /// Returns true only when Project.Save completes without throwing. Any exception is shown
        /// in a save error window and turned into false, which lets PromptToSaveChanges cancel the
        /// pending action instead of discarding changes. UnauthorizedAccessException and
        /// IOException get specific view models, and anything else gets the generic one.
        /// </summary>
        protected bool Save(string filePath) {
            try {
                Project.Save(filePath);
                return true;
            }
            catch (UnauthorizedAccessException ex) {
                var dialogWindow = new FileSaveErrorWindow() {
                    DataContext = new FileAccessErrorViewModel(filePath, ex) { ErrorTitle = Properties.Resources.MappingFileSaveErrorTitle },
                    Owner = this
                };
                dialogWindow.ShowDialog();
            }
            catch (IOException ex) {

                var dialogWindow = new FileSaveErrorWindow() {
                    DataContext = new FileIoErrorViewModel(filePath, ex) { ErrorTitle = Properties.Resources.MappingFileSaveErrorTitle },
                    Owner = this
                };
                dialogWindow.ShowDialog();
            }
            catch (Exception ex) {
                var dialogWindow = new FileSaveErrorWindow() {
                    DataContext = new GenericFileSaveErrorViewModel(filePath, ex),
                    Owner = this
                };
                dialogWindow.ShowDialog();
            }

            return false;
        }

        void OnDropDownSaveMenu(object sender, RoutedEventArgs e) {
            // The split button's menu is anchored to the button and then opened from code.
            SaveButtonMenu.PlacementTarget = buttonSaveSplit;
            SaveButtonMenu.IsOpen = true;
        }

        protected override void OnClosing(CancelEventArgs e) {
            // if the current project has unsaved changes, ask if they want to save
            if (PromptToSaveChanges() == MessageBoxResult.Cancel) {
                // Setting Cancel keeps the window open. The early return skips SaveWindowPosition,
                // so settings are written only when the window really closes.
                e.Cancel = true;
                return;
            }
            SaveWindowPosition();
            base.OnClosing(e);
        }

        void SaveWindowPosition() {
            var settings = Properties.Settings.Default;

            // RestoreBounds holds the normal-state bounds, so a maximized window stores its
            // restored size rather than its full-screen size. The maximized state is kept
            // separately in IsMaximized.
            settings.Top = RestoreBounds.Top;
            settings.Left = RestoreBounds.Left;
            settings.Height = RestoreBounds.Height;
            settings.Width = RestoreBounds.Width;
            settings.IsMaximized = WindowState == WindowState.Maximized;

            // Persists the user-scoped settings so that RestoreWindowPosition reads them on the
            // next start.
            settings.Save();
        }

        void RestoreWindowPosition() {
            var intendedRectangle = new Rect(Properties.Settings.Default.Left, Properties.Settings.Default.Top, Properties.Settings.Default.Width, Properties.Settings.Default.Height);
            var virtualScreen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);

            // Stored bounds are used only if the whole rectangle lies inside the virtual screen
            // spanning all monitors. For example, Left 3000 with Width 525 against a virtual
            // screen 1920 wide starting at 0 fails the check, and the window is centred at its
            // minimum size instead.
            if (virtualScreen.Contains(intendedRectangle)) {
                Left = Properties.Settings.Default.Left;
                Top = Properties.Settings.Default.Top;
                Width = Properties.Settings.Default.Width;
                Height = Properties.Settings.Default.Height;
            }
            else {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Width = MinWidth;
                Height = MinHeight;
            }

            // Maximizing comes after the bounds are set, so un-maximizing returns the window to
            // the restored or fallback bounds.
            if (Properties.Settings.Default.IsMaximized) {
                WindowState = WindowState.Maximized;
            }
        }

        #endregion
    }
}
