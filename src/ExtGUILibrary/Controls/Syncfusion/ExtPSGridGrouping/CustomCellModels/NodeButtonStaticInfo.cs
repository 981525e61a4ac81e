using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Class used to overload grid buttons for nodes in tree. 
    /// </summary>
    sealed class NodeButtonStaticInfo
    {
        /// <summary>
        /// Define default width and height for grid elements.
        /// </summary>
        public const int _BUTTON_DEFAULT_SIZE = 20;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeButtonStaticInfo">NodeButtonStaticInfo</see> class.
        /// </summary>
        public NodeButtonStaticInfo()
        {
            // These defaults are a left-aligned button of 20 by 20 pixels with no indent and no
            // text, enabled, with the control default back color, centered text and a non-flat
            // style. ButtonImage keeps its default of null.
            this.m_IsLeft = true;
            this.m_Width = _BUTTON_DEFAULT_SIZE;
            this.m_Indent = 0;
            this.m_Text = null;
            this.m_TextColor = Color.Black;
            this.m_Enabled = true;
            this.m_BackColor = System.Windows.Forms.Control.DefaultBackColor;
            this.m_ForceBackColor = false;
            this.m_TextHorizontalAlignment = GridHorizontalAlignment.Center;
            this.m_TextVerticalAlignment = GridVerticalAlignment.Middle;
            this.m_FlatStyle = false;
        }

        /// <summary>
        /// Create a default node button for header node in grid group.
        /// </summary>
        /// <returns></returns>
        public static NodeButtonStaticInfo _Default()
        {
            // Each call returns a new instance, so callers can change it without affecting other
            // buttons.
            return new NodeButtonStaticInfo();
        }

        #region private Fields 
        private bool m_IsLeft;
        private int m_Width;
        private int m_Indent;
        private string m_Text;
        private Color m_TextColor;
        private Color m_BackColor;
        private bool m_Enabled;
        private bool m_ForceBackColor;
        private GridHorizontalAlignment m_TextHorizontalAlignment;
        private GridVerticalAlignment m_TextVerticalAlignment;
        private bool m_FlatStyle;
        private Image m_ButtonImage;
        #endregion Private fields


        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the button is added to the left or right of the footer/header row or column.
        /// </summary>
        /// <value>If true, button is added to left. If false, button is added in the right space of header or footer.</value>
        public bool IsLeft
        {
            get { return this.m_IsLeft; }
            set { this.m_IsLeft = value; }
        }
        /// <summary>
        /// Gets or sets the width or height of the button.
        /// </summary>
        /// <value>The size.</value>
        public int Width
        {
            get { return this.m_Width; }
            set { this.m_Width = value; }
        }
        /// <summary>
        /// Gets or sets the indent of the button. The indent is used to display a tree with buttons that
        /// have different levels. In this case, the deeper is the level, the deeper is the indent.
        /// </summary>
        /// <value>The indent.</value>
        public int Indent
        {
            get { return this.m_Indent; }
            set { this.m_Indent = value; }
        }
        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return this.m_Text; }
            set { this.m_Text = value; }
        }
        /// <summary>
        /// Gets or sets the color of the button text.
        /// </summary>
        /// <value>The text color.</value>
        public Color TextColor
        {
            get { return this.m_TextColor; }
            set { this.m_TextColor = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the button is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return this.m_Enabled; }
            set { this.m_Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the color of the button background.
        /// </summary>
        /// <value>The color of the back.</value>
        public Color BackColor
        {
            get { return this.m_BackColor; }
            set { this.m_BackColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the back color of the button is forced.
        /// </summary>
        /// <value><c>true</c> if the back color is forced; otherwise, <c>false</c>.</value>
        public bool ForceBackColor
        {
            get { return this.m_ForceBackColor; }
            set { this.m_ForceBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the vertical alignment of the
        /// text in the button.
        /// </summary>
        /// <value>The text vertical alignment.</value>
        public GridVerticalAlignment VerticalAlignment
        {
            get { return this.m_TextVerticalAlignment; }
            set { this.m_TextVerticalAlignment = value; }
        }
        /// <summary>
        /// Gets or sets the horizontal alignment of the text contained within the button.
        /// </summary>
        /// <value>The text horizontal alignment.</value>
        public GridHorizontalAlignment HorizontalAlignment
        {
            get { return this.m_TextHorizontalAlignment; }
            set { this.m_TextHorizontalAlignment = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the button is flat (like in Office 2003 style) or not.
        /// </summary>
        /// <value><c>true</c> if flat style; otherwise, <c>false</c>.</value>
        public bool FlatStyle
        {
            get { return this.m_FlatStyle; }
            set { this.m_FlatStyle = value; }
        }
        /// <summary>
        /// Gets or sets the image used on buttons.
        /// </summary>
        /// <value>The image that goes on the buttons.</value>
        public Image ButtonImage
        {
            get { return this.m_ButtonImage; }
            set { this.m_ButtonImage = value; }
        }
        #endregion Properties
    }
}
