/*
 * Commits the pending edits of whichever EditContext the EditContextManager reports as active, as
 * a WPF command. The constructor subscribes to the manager's ActiveEditContextChanged event. Each
 * switch moves the Changed subscription from the old context to the new one and raises
 * CanExecuteChanged on the dispatcher thread, and so does every Changed event. Bound controls
 * therefore re-query CanExecute and are enabled only while the active context has changes. Execute
 * shows the progress view, starts an asynchronous commit, and hides the view again when the commit
 * ends or fails to start. Dispose removes both subscriptions.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;

using uDTM.Common;
using uFdiDtm.Common;
using uFdiDtm.DeviceUI.Model;

namespace DTMTTx200FamilyHART.Ui.ViewModel.Commands
{
    class ApplyCommand : ICommand, IDisposable
    {
        private EditContextManager editContextManager;
        private Dispatcher dispatcher;

        /// <summary>
        /// Null until the manager first raises ActiveEditContextChanged, and null again after
        /// Dispose. While it is null, CanExecute returns false and Execute only logs an error.
        /// </summary>
        private EditContext _activeEditContext;
        private ILogger _Log;

        public event EventHandler CanExecuteChanged;
       
        /// <summary>
        /// The subscription lets the manager keep a reference to this command until Dispose removes
        /// it. editContextManager must not be null here.
        /// </summary>
        public ApplyCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger log)
        {
            this.editContextManager = editContextManager;
            this.editContextManager.ActiveEditContextChanged += ActiveEditContextChanged;

            this.dispatcher = dispatcher;
            this._Log = log;
        }

        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            _Log.Info("ApplyCommand (+) ActiveEditContextChanged");
            if (oldContext != null)
            {
                oldContext.Changed -= EditContextChanged;
            }

            if (newContext != null)
            {
                newContext.Changed += EditContextChanged;
            }

            // Stored before CanExecuteChanged is raised, so handlers that call CanExecute already
            // see the new context.
            _activeEditContext = newContext;
            RaiseCanExecuteChanged();
            _Log.Info("ApplyCommand (+) CanExecute");
        }

        public bool CanExecute(object parameter)
        {
            return _activeEditContext != null && _activeEditContext.HasChanges;
        }

        private void EditContextChanged()
        {
            RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged()
        {
            // The outer check skips the dispatcher round trip when no control is listening. Invoke
            // is synchronous, so the caller waits until the UI thread has run the delegate. The
            // inner check covers handlers removed in the meantime.
            if (CanExecuteChanged != null)
            {
                dispatcher.Invoke(new Action(() =>
                    {
                        if(CanExecuteChanged != null)
                        {
                            CanExecuteChanged(this, new EventArgs());
                        }
                    }));
            }
        }

        public void Execute(object parameter)
        {
            _Log.Info("ApplyCommand (+) Execute");

            if (_activeEditContext == null)
            {
                _Log.Error("ApplyCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }
            // The callback ends the context it started on, even if another one is active by then.
            EditContext editContext = _activeEditContext;
            // Shown before BeginCommit. Each path below that ends the attempt hides it again.
            _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = true;

            try
            {
                _activeEditContext.BeginCommit(asyncResult =>
                {
                    try
                    {
                        // An exception from EndCommit is logged rather than rethrown, and the
                        // finally block still hides the progress view.
                        editContext.EndCommit(asyncResult);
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
            catch (Exception e)
            {
                // Reached when BeginCommit itself throws. The progress view shown above is hidden
                // here.
                _Log.Error(string.Format("ApplyCommand::Execute:EditContext's BeginCommit is failed \n {0}", e.ToString()));
                _activeEditContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }
            _Log.Info("ApplyCommand (-)  Execute");
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Fields are nulled after unsubscribing, so a second Dispose finds nothing to do.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (editContextManager != null)
                {
                    editContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    editContextManager = null;
                }
                if (_activeEditContext != null)
                {
                    _activeEditContext.Changed -= EditContextChanged;
                    _activeEditContext = null;
                }
            }
        }
        #endregion

    }
}
