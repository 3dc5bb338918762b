/*
 * Gives the dashboard page four commands, each clearing a different part of the history reached
 * through Data.History: all of it, examples, sessions or scripts. Each command is created on the
 * first read of its property, and the same instance is returned after that, so a binding keeps one
 * object. None of them is given a can-execute check.
 */
using Telvelor.ApplicationModel;
using Telvelor.UI.Commands;
using PyTutor.Views;
using System.Windows.Input;

namespace PyTutor.Models
{
    public class DashboardViewModel:PageViewModel<Dashboard>
    {
        /// <summary>
        /// Passes the Dashboard view to the base page model; no state of its own is set up here.
        /// </summary>
        public DashboardViewModel(Dashboard view) : base(view)
        {

        }

        #region ClearHistory Command
        /// <summary>
        /// Null until ClearHistoryCommand is first read.
        /// </summary>
        RelayCommand _ClearHistoryCommand;
        public ICommand ClearHistoryCommand
        {
            get
            {
                if (_ClearHistoryCommand == null)
                {
                    _ClearHistoryCommand = new RelayCommand(Execute_ClearHistoryCommand);
                }
                return _ClearHistoryCommand;
            }
        }

        void Execute_ClearHistoryCommand()
        {
            // Clears the whole history, whereas each of the three commands below clears only one
            // kind of entry.
            Data.History.Clear();
        }
        #endregion
        #region ClearExampleHistory Command
        RelayCommand _ClearExampleHistoryCommand;
        public ICommand ClearExampleHistoryCommand
        {
            get
            {
                if (_ClearExampleHistoryCommand == null)
                {
                    _ClearExampleHistoryCommand = new RelayCommand(Execute_ClearExampleHistoryCommand);
                }
                return _ClearExampleHistoryCommand;
            }
        }

        void Execute_ClearExampleHistoryCommand()
        {
            Data.History.ClearExamples();
        }
        #endregion
        #region ClearSessionHistory Command
        RelayCommand _ClearSessionHistoryCommand;
        public ICommand ClearSessionHistoryCommand
        {
            get
            {
                if (_ClearSessionHistoryCommand == null)
                {
                    _ClearSessionHistoryCommand = new RelayCommand(Execute_ClearSessionHistoryCommand);
                }
                return _ClearSessionHistoryCommand;
            }
        }

        void Execute_ClearSessionHistoryCommand()
        {
            Data.History.ClearSessions();
        }
        #endregion
        #region ClearScriptHistory Command
        RelayCommand _ClearScriptHistoryCommand;
        public ICommand ClearScriptHistoryCommand
        {
            get
            {
                if (_ClearScriptHistoryCommand == null)
                {
                    _ClearScriptHistoryCommand = new RelayCommand(Execute_ClearScriptHistoryCommand);
                }
                return _ClearScriptHistoryCommand;
            }
        }

        void Execute_ClearScriptHistoryCommand()
        {
            Data.History.ClearScripts();
        }
        #endregion
    }
}
