using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using uDTM.DataTypes;
using uDTM.Common;

using uFdiDtm.DeviceUI.Model;
using uFdiDtm.DeviceUI.ViewModel;

namespace DTMTTx200HART.Ui.ViewModel.Commands
{
    /// <summary>
    /// Apply the modifications from device ui view to dtm
    /// </summary>
    internal class ApplyCommand : ICommand, IDisposable
    {
        public event EventHandler CanExecuteChanged = null;
        public ApplyCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger log)
        {
            this.editContextManager = editContextManager;
            // Subscribes in the constructor, so a null editContextManager throws here; Dispose
            // must be called to remove the handler.
            this.editContextManager.ActiveEditContextChanged += new Action<EditContext, EditContext>(ActiveEditContextChanged);
            this.dispatcher = dispatcher;
            this._Log = log;
        }

        #region Event Handle
        /// <summary>
        /// Active context changed
        /// </summary>
        /// <param name="oldContext">Old context</param>
        /// <param name="newContext">New context</param>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            _Log.Info("ApplyCommand (+) ActiveEditContextChanged");

            if (oldContext != null)
            {
                oldContext.Changed -= new Action(EditContextChanged);

            }

            // subscribe to new event
            if (newContext != null)
            {
                newContext.Changed += new Action(EditContextChanged);
            }

            // CanExecute reads this field, so it has to be set before CanExecuteChanged is raised.
            _activeEditContext = newContext;

            RaiseCanExecuteChanged();
            _Log.Info("ApplyCommand (+) CanExecute");
        }

        /// <summary>
        /// Checks whether if hasChanges is true or false
        /// </summary>
        /// <param name="parameter">object parameter</param>
        /// <returns> context has changed or not</returns>
        public bool CanExecute(object parameter)
        {
            return _activeEditContext != null && _activeEditContext.HasChanges;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Callback for edit context was changed
        /// </summary>
        private void EditContextChanged()
        {

            RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Mark commands with changed for validation
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Checked again inside the dispatcher call, because handlers can be removed between
            // the test and the synchronous Invoke.
            if (CanExecuteChanged != null)
            {
                // Invoke blocks the calling thread until the UI handles the event; if the UI
                // thread is waiting on this thread, both stop.
                dispatcher.Invoke(new Action(() =>
                {
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, new EventArgs());
                    }
                }));
            }
        }

        /// <summary>
        /// Apply the parameters to DTM
        /// </summary>
        /// <param name="parameter">object parameter</param>
        public void Execute(object parameter)
        {
            _Log.Info("ApplyCommand (+) Execute");
            if (_activeEditContext == null)
            {
                _Log.Error("ApplyCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }
            EditContext editContext = _activeEditContext;
            // The progress view is cleared in the commit callback on success or failure, or in the
            // outer catch when BeginCommit itself throws.
            _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = true;
            try
            {
                _activeEditContext.BeginCommit((ar) =>
                {
                    try
                    {
                        // Runs when the commit completes, on the context the commit started on,
                        // even if another one is active by then.
                        editContext.EndCommit(ar);
                    }
                    catch (Exception ex)
                    {
                        _Log.Exception("ApplyCommand::Execute:not able to load editContext manager.EditContextManager is null {ex.Message}", ex);
                    }
                    finally
                    {
                        editContext.DeviceUiHostViewModel.IsShowProgressView = false;
                    }

                }, null);
            }
            catch (Exception ex)
            {
                _Log.Error(string.Format("ApplyCommand::Execute:EditContext's BeginCommit is failed \n {0}", ex.ToString()));
                _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }

            _Log.Info("ApplyCommand (-)  Execute");
        }
        #endregion

        #region Releasing Resource

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose all the resources / Unsubscribe the events
        /// </summary>
        /// <param name="isDisposable">true value of IDisposable</param>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable == true)
            {
                if (editContextManager != null)
                {
                    editContextManager.ActiveEditContextChanged -= new Action<EditContext, EditContext>(ActiveEditContextChanged);
                    editContextManager = null;
                }
                if (_activeEditContext != null)
                {
                    _activeEditContext.Changed -= new Action(EditContextChanged);
                    _activeEditContext = null;
                }
            }
        }
        #endregion
        #region Private Members
        private EditContextManager editContextManager = null;
        private Dispatcher dispatcher = null;
        private EditContext _activeEditContext = null;
        private ILogger _Log = null;
        #endregion
    }
}
