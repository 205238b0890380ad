/*
 * Base class for modal dialogs. Once the native window exists, it applies the "Dialog" style
 * resource, copies the owner's font and data context, and binds Help to the application's
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using QuateLix.Controls;

namespace QuateLix.Dialogs
{
    public class DialogWindow : BorderlessWindow
    {
        #region Ctor
        public DialogWindow()
        {
        }
        #endregion
        #region Overridables
        /// <summary>
        /// Owner is read without a null check, so Owner must be set before the dialog is shown.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.Style = (Style)this.FindResource("Dialog");
            this.FontWeight = Owner.FontWeight;
            this.FontSize = Owner.FontSize;
            this.FontFamily = Owner.FontFamily;
            this.DataContext = Owner.DataContext;
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, App.HelpExecuted, App.HelpCanExecute));
        }
        #endregion
    }
}
