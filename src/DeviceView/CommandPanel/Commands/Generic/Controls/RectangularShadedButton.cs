using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Syncfusion.Windows.Forms;


namespace DeviceView.CommandPanel.Commands.Generic.Controls
{
	/// <summary>
	/// classe du bouton rectangulaire gris ombré
	/// </summary>
    public class RectangularShadedButton : Syncfusion.Windows.Forms.ButtonAdv
	{
        #region Champs
        
        private bool clickEventTriggered;
        private bool wasPressed;

        #endregion

        #region Constructeurs

        /// <summary>
        /// constructeur usuel
        /// </summary>
        public RectangularShadedButton()
		{
            UpdateAppearance();
            // Subscribes to ButtonChanged so state changes made from outside redraw the button;
            // changes raised by the button itself are ignored in the handler.
            ButtonChanged += new System.EventHandler( ButtonChangedHandler);
		}
        /// <summary>
        /// Destructeur.
        /// </summary>
        ~RectangularShadedButton()
        {
            // This runs only when the finalizer executes, so the subscription stays in place until
            // garbage collection.
            ButtonChanged -= new System.EventHandler( ButtonChangedHandler);
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Place le bouton en mode enfoncé.
        /// </summary>
        void SetSunkenAppearance()
        {
            // Pressed and Hot are always set in opposite ways, so the button is never drawn as
            // sunken and hot at once.
            State |= ButtonAdvState.Pressed;
            State &= ~ButtonAdvState.Hot;
            BorderStyleAdv = ButtonAdvBorderStyle.Sunken;
        }
        /// <summary>
        /// Place le bouton en mode "hors".
        /// </summary>
        void SetOutAppearance()
        {
            State &= ~ButtonAdvState.Pressed;
            State |= ButtonAdvState.Hot;
            BorderStyleAdv = ButtonAdvBorderStyle.Out;
        }
        /// <summary>
        /// Met à jour l'apparence du bouton.
        /// </summary>
        protected void UpdateAppearance()
        {
            if( (State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed)
            {
                SetSunkenAppearance();
            }
            else
            {
                SetOutAppearance();
            }
        }
        /// <summary>
        /// Gestionnaire de changement d'état du bouton.
        /// </summary>
        /// <param name="sender">Référence sur l'objet en charge du changement.</param>
        /// <param name="eventArguments">arguments de l'événement</param>
        void ButtonChangedHandler( object sender, EventArgs eventArguments)
        {
            // Ignores its own changes so that mouse handling, which sets the appearance itself, is
            // not overridden by a redraw.
            if( sender != this)
            {
                UpdateAppearance();
            }
        }
        /// <summary>
        /// Bascule l'état du bouton.
        /// </summary>
        /// <param name="eventArguments">arguments de l'événement.</param>
        protected override void OnMouseDown(MouseEventArgs eventArguments)
        {
            // Captured before base.OnMouseDown can change State, so OnMouseUp can restore this
            // state if the press does not end in a click.
            wasPressed = ((this.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
            base.OnMouseDown( eventArguments);
            if( wasPressed)
            {
                SetOutAppearance();
            }
            else
            {
                // Shows the toggled appearance right away while the mouse is held down, for
                // example a raised button is drawn sunken.
                SetSunkenAppearance();
            }
            // Cleared on every press so that a click flag left from an earlier press cannot count
            // for this one.
            clickEventTriggered = false;
        }
        /// <summary>
        /// Mémorise l'occurence d'un clic sur le bouton.
        /// </summary>
        /// <param name="eventArguments">arguments de l'événement.</param>
        protected override void OnMouseClick(MouseEventArgs eventArguments)
        {
            base.OnMouseClick (eventArguments);

            clickEventTriggered = true;
        }
        /// <summary>
        /// Sur fin d'appui sur bouton, répercute le changement sur l'apparence du bouton.
        /// </summary>
        /// <param name="eventArguments">arguments de l'événement</param>
        protected override void OnMouseUp(MouseEventArgs eventArguments)
        {
            base.OnMouseUp(eventArguments);
            // A click keeps the state left by the base handlers; a release without a click, e.g.
            // outside the button, goes back to the state from before the press.
            if (clickEventTriggered)
            {
                // Buton has just been clicked
                bool pressed = ((this.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
                if (pressed)
                {
                    SetSunkenAppearance();
                }
                else
                {
                    SetOutAppearance();
                }
            }
            else
            {
                // Restore button state before click
                if (wasPressed)
                {
                    SetSunkenAppearance();
                }
                else
                {
                    SetOutAppearance();
                }
            }
            // Reset after each release so the next press starts with no click recorded.
            clickEventTriggered = false;
        }

        #endregion
    }
}
