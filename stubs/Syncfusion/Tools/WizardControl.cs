// Stands in for Syncfusion's WizardControl: pages its WizardControlPages under a banner, with Back/Next/Finish/Cancel/Help and cancelable Before* events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class WizardControl : Control, ISupportInitialize
    {
        private const int ButtonWidth = 75, ButtonHeight = 23, Gap = 5;
        private readonly List<WizardControlPage> pages = new List<WizardControlPage>();
        private readonly Stack<WizardControlPage> history = new Stack<WizardControlPage>();
        private WizardContainer pageContainer;
        private WizardControlPage selected;

        public event CancelEventHandler BeforeNext;
        public event CancelEventHandler BeforeBack;
        public event CancelEventHandler BeforeFinish;

        public WizardControl()
        {
            SuspendLayout();
            BackButton = NewButton();
            NextButton = NewButton();
            FinishButton = NewButton();
            CancelButton = NewButton();
            HelpButton = NewButton();
            GridBagLayout = new GridBagLayout();
            BackButton.Click += (s, e) => GoBack();
            NextButton.Click += (s, e) => GoNext();
            FinishButton.Click += (s, e) => BeforeFinish?.Invoke(this, new CancelEventArgs());
            ResumeLayout(false);
        }

        private ButtonAdv NewButton()
        {
            ButtonAdv b = new ButtonAdv { Size = new Size(ButtonWidth, ButtonHeight) };
            Controls.Add(b);
            return b;
        }

        public ButtonAdv BackButton { get; }
        public ButtonAdv NextButton { get; }
        public ButtonAdv FinishButton { get; }
        public ButtonAdv CancelButton { get; }
        public ButtonAdv HelpButton { get; }

        /// <summary>Kept for the designer; the wizard lays out its banner, page container and buttons itself.</summary>
        public GridBagLayout GridBagLayout { get; }

        public GradientPanel BannerPanel { get; set; }

        public Image Banner { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public WizardContainer WizardPageContainer
        {
            get { return pageContainer; }
            set
            {
                pageContainer = value;
                foreach (WizardControlPage page in pages)
                    Attach(page);
                PerformLayout();
            }
        }

        /// <summary>The pages in their order; a copy, so pages may be removed while it is walked.</summary>
        public WizardControlPage[] WizardPages
        {
            get { return pages.ToArray(); }
            set
            {
                foreach (WizardControlPage page in pages.ToArray())
                    RemovePage(page);
                foreach (WizardControlPage page in value ?? new WizardControlPage[0])
                    AddPage(page);
            }
        }

        public WizardControlPage SelectedWizardPage
        {
            get { return selected; }
            set
            {
                history.Clear();
                Show(value);
            }
        }

        public Control SelectedPage
        {
            get { return selected; }
        }

        public void AddPage(WizardControlPage page)
        {
            pages.Add(page);
            Attach(page);
        }

        public void RemovePage(WizardControlPage page)
        {
            pages.Remove(page);
            page.Parent?.Controls.Remove(page);
            if (selected == page)
                Show(null);
        }

        private void Attach(WizardControlPage page)
        {
            page.Visible = page == selected;
            page.Dock = DockStyle.Fill;
            (pageContainer ?? (Control)this).Controls.Add(page);
        }

        private void Show(WizardControlPage page)
        {
            selected = page;
            foreach (WizardControlPage p in pages)
                p.Visible = p == page;
            PerformLayout();
        }

        private void GoNext()
        {
            if (selected == null)
                return;
            CancelEventArgs e = new CancelEventArgs();
            BeforeNext?.Invoke(this, e);
            if (e.Cancel)
                return;
            int index = pages.IndexOf(selected);
            WizardControlPage next = selected.NextPage ?? (index + 1 < pages.Count ? pages[index + 1] : null);
            if (next == null)
                return;
            history.Push(selected);
            Show(next);
        }

        private void GoBack()
        {
            if (selected == null)
                return;
            CancelEventArgs e = new CancelEventArgs();
            BeforeBack?.Invoke(this, e);
            if (e.Cancel)
                return;
            int index = pages.IndexOf(selected);
            WizardControlPage previous = history.Count > 0 ? history.Pop() : (index > 0 ? pages[index - 1] : null);
            if (previous != null)
                Show(previous);
        }

        /// <summary>Banner on top, buttons of the current page right-aligned at the bottom, the page container between.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (HelpButton == null)
                return;
            Rectangle area = ClientRectangle;
            if (BannerPanel != null)
            {
                BannerPanel.SetBounds(area.Left, area.Top, area.Width, BannerPanel.Height);
                area = Rectangle.FromLTRB(area.Left, BannerPanel.Bottom, area.Right, area.Bottom);
            }
            int buttonsTop = area.Bottom - ButtonHeight - 2 * Gap;
            bool showFinish = selected != null && selected.FinishVisible && !(selected.CancelOverFinish && selected.CancelVisible);
            int x = area.Right - Gap;
            foreach (KeyValuePair<ButtonAdv, bool> b in new[]
            {
                new KeyValuePair<ButtonAdv, bool>(HelpButton, selected != null),
                new KeyValuePair<ButtonAdv, bool>(FinishButton, showFinish),
                new KeyValuePair<ButtonAdv, bool>(NextButton, selected != null && selected.NextVisible),
                new KeyValuePair<ButtonAdv, bool>(BackButton, selected != null && selected.BackVisible),
                new KeyValuePair<ButtonAdv, bool>(CancelButton, selected != null && selected.CancelVisible)
            })
            {
                Place(b.Key, b.Value);
                if (!b.Value)
                    continue;
                x -= ButtonWidth;
                b.Key.SetBounds(x, buttonsTop + Gap, ButtonWidth, ButtonHeight);
                x -= Gap;
            }
            if (pageContainer != null)
                pageContainer.SetBounds(area.Left, area.Top, area.Width, Math.Max(0, buttonsTop - area.Top));
        }

        private static void Place(ButtonAdv button, bool visible)
        {
            button.Visible = visible;
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }
    }
}
