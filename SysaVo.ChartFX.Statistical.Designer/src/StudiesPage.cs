/*
 * A wizard page that lets the user turn statistical studies and the legend box on or off for a
 * chart's Statistics extension, with a live preview. The Chart setter must run first to find that
 * extension, then Load stores the wizard. After that, each checkbox change rebuilds the studies
 * this page added, and the link toggles the legend; both repaint the preview panel, which the
 * wizard draws. Apply moves to the next page.
 */
namespace SysaVo.ChartFX.Statistical.Designer 
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms ;
	using SysaVo.ChartFX.Statistical.Server ;
	using SysaVo.ChartFX.Wizard ;

    [ToolboxItem(false)]
	public class StudiesPage : System.Windows.Forms.UserControl, IWizardPage
	{
		WizardPanel wizardPanel5;
		WizardPanel panelControls;
		WizardPanel wizardPanel6;
		WizardPanel wizardPanel1;
		LinkLabel m_linkShowLegend;
		WizardPanel wizardPanel3;
		CheckBox m_checkBoxSpc;
		CheckBox m_checkBoxAnova;
		CheckBox m_checkBoxMatched;
		CheckBox m_checkBoxTwoPopulationsMean;
		CheckBox m_checkBoxXYCorrelation;
		CheckBox m_checkBoxCentralTendencyMedian;
		CheckBox m_checkBoxCentralTendencyMean;
        /* fields */
        protected internal WizardPanel m_panelWork;

		private Chart m_chart ;
		private Wizard m_wizard ;
		private Statistics m_pStat ;
		/// <summary>
		/// Holds the studies this page added on the last rebuild. It starts empty, so the first
		/// rebuild removes nothing.
		/// </summary>
		private Study[] m_pageStudies = new Study[0] ;

		public StudiesPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.wizardPanel5 = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.m_panelWork = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.panelControls = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.wizardPanel6 = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.wizardPanel1 = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.m_linkShowLegend = new System.Windows.Forms.LinkLabel();
            this.wizardPanel3 = new SysaVo.ChartFX.Wizard.WizardPanel();
            this.m_checkBoxSpc = new System.Windows.Forms.CheckBox();
            this.m_checkBoxAnova = new System.Windows.Forms.CheckBox();
            this.m_checkBoxMatched = new System.Windows.Forms.CheckBox();
            this.m_checkBoxTwoPopulationsMean = new System.Windows.Forms.CheckBox();
            this.m_checkBoxXYCorrelation = new System.Windows.Forms.CheckBox();
            this.m_checkBoxCentralTendencyMedian = new System.Windows.Forms.CheckBox();
            this.m_checkBoxCentralTendencyMean = new System.Windows.Forms.CheckBox();
            this.wizardPanel5.SuspendLayout();
            this.wizardPanel6.SuspendLayout();
            this.wizardPanel1.SuspendLayout();
            this.wizardPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardPanel5
            // 
            this.wizardPanel5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.wizardPanel5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(248)), ((System.Byte)(250)));
            this.wizardPanel5.BorderType = ((SysaVo.ChartFX.Wizard.BorderTypes)(((SysaVo.ChartFX.Wizard.BorderTypes.Left | SysaVo.ChartFX.Wizard.BorderTypes.Top) 
			| SysaVo.ChartFX.Wizard.BorderTypes.Right)));
            this.wizardPanel5.Controls.Add(this.m_panelWork);
            this.wizardPanel5.Controls.Add(this.panelControls);
            this.wizardPanel5.Controls.Add(this.wizardPanel6);
            this.wizardPanel5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(142)), ((System.Byte)(142)), ((System.Byte)(164)));
            this.wizardPanel5.Location = new System.Drawing.Point(0, 0);
            this.wizardPanel5.Name = "wizardPanel5";
            this.wizardPanel5.Size = new System.Drawing.Size(488, 328);
            this.wizardPanel5.Style = SysaVo.ChartFX.Wizard.PanelStyle.Border;
            this.wizardPanel5.TabIndex = 2;
            this.wizardPanel5.Text = null;
            // 
            // m_panelWork
            // 
            this.m_panelWork.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.m_panelWork.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(215)), ((System.Byte)(215)), ((System.Byte)(225)));
            this.m_panelWork.ColorStyle = SysaVo.ChartFX.Wizard.ColorStyle.Style3;
            this.m_panelWork.Location = new System.Drawing.Point(151, 31);
            this.m_panelWork.Name = "m_panelWork";
            this.m_panelWork.Size = new System.Drawing.Size(329, 289);
            this.m_panelWork.Style = SysaVo.ChartFX.Wizard.PanelStyle.Border;
            this.m_panelWork.TabIndex = 5;
            this.m_panelWork.Text = null;
            this.m_panelWork.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelWorkPaint);
            // 
            // panelControls
            // 
            this.panelControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.panelControls.BackColor = System.Drawing.Color.Transparent;
            this.panelControls.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panelControls.Location = new System.Drawing.Point(151, 8);
            this.panelControls.Name = "m_panelControls";
            this.panelControls.Size = new System.Drawing.Size(329, 24);
            this.panelControls.Style = SysaVo.ChartFX.Wizard.PanelStyle.Inset;
            this.panelControls.TabIndex = 2;
            this.panelControls.Text = null;
            // 
            // wizardPanel6
            // 
            this.wizardPanel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left)));
            this.wizardPanel6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(180)), ((System.Byte)(200)));
            this.wizardPanel6.BorderType = ((SysaVo.ChartFX.Wizard.BorderTypes)(((SysaVo.ChartFX.Wizard.BorderTypes.Left | SysaVo.ChartFX.Wizard.BorderTypes.Top) 
			| SysaVo.ChartFX.Wizard.BorderTypes.Right)));
            this.wizardPanel6.Controls.Add(this.wizardPanel1);
            this.wizardPanel6.Controls.Add(this.wizardPanel3);
            this.wizardPanel6.Location = new System.Drawing.Point(8, 8);
            this.wizardPanel6.Name = "wizardPanel6";
            this.wizardPanel6.Size = new System.Drawing.Size(144, 312);
            this.wizardPanel6.Style = SysaVo.ChartFX.Wizard.PanelStyle.Raised;
            this.wizardPanel6.TabIndex = 4;
            this.wizardPanel6.Text = null;
            // 
            // wizardPanel1
            // 
            this.wizardPanel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(215)), ((System.Byte)(215)), ((System.Byte)(225)));
            this.wizardPanel1.BorderType = ((SysaVo.ChartFX.Wizard.BorderTypes)(((SysaVo.ChartFX.Wizard.BorderTypes.Left | SysaVo.ChartFX.Wizard.BorderTypes.Top) 
			| SysaVo.ChartFX.Wizard.BorderTypes.Right)));
            this.wizardPanel1.ColorStyle = SysaVo.ChartFX.Wizard.ColorStyle.Style3;
            this.wizardPanel1.Controls.Add(this.m_linkShowLegend);
            this.wizardPanel1.Location = new System.Drawing.Point(8, 8);
            this.wizardPanel1.Name = "wizardPanel1";
            this.wizardPanel1.Size = new System.Drawing.Size(128, 49);
            this.wizardPanel1.Style = SysaVo.ChartFX.Wizard.PanelStyle.GroupBox;
            this.wizardPanel1.TabIndex = 3;
            this.wizardPanel1.Text = "Legend Box:";
            // 
            // m_linkShowLegend
            // 
            this.m_linkShowLegend.ActiveLinkColor = System.Drawing.Color.Black;
            this.m_linkShowLegend.BackColor = System.Drawing.Color.Transparent;
            this.m_linkShowLegend.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_linkShowLegend.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_linkShowLegend.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkShowLegend.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(142)), ((System.Byte)(142)), ((System.Byte)(164)));
            this.m_linkShowLegend.Location = new System.Drawing.Point(9, 28);
            this.m_linkShowLegend.Name = "m_linkShowLegend";
            this.m_linkShowLegend.Size = new System.Drawing.Size(117, 14);
            this.m_linkShowLegend.TabIndex = 4;
            this.m_linkShowLegend.TabStop = true;
            this.m_linkShowLegend.Text = "• Show Legend Box";
            this.m_linkShowLegend.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(142)), ((System.Byte)(142)), ((System.Byte)(164)));
            this.m_linkShowLegend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnShowLegendLinklabelClick);
            // 
            // wizardPanel3
            // 
            this.wizardPanel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(248)), ((System.Byte)(248)), ((System.Byte)(250)));
            this.wizardPanel3.BorderType = ((SysaVo.ChartFX.Wizard.BorderTypes)(((SysaVo.ChartFX.Wizard.BorderTypes.Left | SysaVo.ChartFX.Wizard.BorderTypes.Top) 
			| SysaVo.ChartFX.Wizard.BorderTypes.Right)));
            this.wizardPanel3.ColorStyle = SysaVo.ChartFX.Wizard.ColorStyle.Style2;
            this.wizardPanel3.Controls.Add(this.m_checkBoxSpc);
            this.wizardPanel3.Controls.Add(this.m_checkBoxAnova);
            this.wizardPanel3.Controls.Add(this.m_checkBoxMatched);
            this.wizardPanel3.Controls.Add(this.m_checkBoxTwoPopulationsMean);
            this.wizardPanel3.Controls.Add(this.m_checkBoxXYCorrelation);
            this.wizardPanel3.Controls.Add(this.m_checkBoxCentralTendencyMedian);
            this.wizardPanel3.Controls.Add(this.m_checkBoxCentralTendencyMean);
            this.wizardPanel3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(142)), ((System.Byte)(142)), ((System.Byte)(164)));
            this.wizardPanel3.Location = new System.Drawing.Point(8, 64);
            this.wizardPanel3.Name = "wizardPanel3";
            this.wizardPanel3.Size = new System.Drawing.Size(128, 240);
            this.wizardPanel3.Style = SysaVo.ChartFX.Wizard.PanelStyle.GroupBox;
            this.wizardPanel3.TabIndex = 2;
            this.wizardPanel3.Text = "Studies:";
            // 
            // m_checkBoxSpc
            // 
            this.m_checkBoxSpc.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxSpc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxSpc.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxSpc.Location = new System.Drawing.Point(11, 187);
            this.m_checkBoxSpc.Name = "m_checkBoxSpc";
            this.m_checkBoxSpc.Size = new System.Drawing.Size(112, 32);
            this.m_checkBoxSpc.TabIndex = 6;
            this.m_checkBoxSpc.Text = "Statistical Process Control (SPC)";
            this.m_checkBoxSpc.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxSpc.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxAnova
            // 
            this.m_checkBoxAnova.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxAnova.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxAnova.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxAnova.Location = new System.Drawing.Point(11, 157);
            this.m_checkBoxAnova.Name = "m_checkBoxAnova";
            this.m_checkBoxAnova.Size = new System.Drawing.Size(112, 30);
            this.m_checkBoxAnova.TabIndex = 5;
            this.m_checkBoxAnova.Text = "Analysis of Variance (Anova)";
            this.m_checkBoxAnova.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxAnova.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxMatched
            // 
            this.m_checkBoxMatched.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxMatched.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxMatched.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxMatched.Location = new System.Drawing.Point(10, 125);
            this.m_checkBoxMatched.Name = "m_checkBoxMatched";
            this.m_checkBoxMatched.Size = new System.Drawing.Size(112, 32);
            this.m_checkBoxMatched.TabIndex = 4;
            this.m_checkBoxMatched.Text = "Matched Pouplations Mean Analysis";
            this.m_checkBoxMatched.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxMatched.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxTwoPopulationsMean
            // 
            this.m_checkBoxTwoPopulationsMean.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxTwoPopulationsMean.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxTwoPopulationsMean.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxTwoPopulationsMean.Location = new System.Drawing.Point(10, 93);
            this.m_checkBoxTwoPopulationsMean.Name = "m_checkBoxTwoPopulationsMean";
            this.m_checkBoxTwoPopulationsMean.Size = new System.Drawing.Size(112, 32);
            this.m_checkBoxTwoPopulationsMean.TabIndex = 3;
            this.m_checkBoxTwoPopulationsMean.Text = "Two Populations Mean Analysis";
            this.m_checkBoxTwoPopulationsMean.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxTwoPopulationsMean.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxXYCorrelation
            // 
            this.m_checkBoxXYCorrelation.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxXYCorrelation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxXYCorrelation.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxXYCorrelation.Location = new System.Drawing.Point(10, 219);
            this.m_checkBoxXYCorrelation.Name = "m_checkBoxXYCorrelation";
            this.m_checkBoxXYCorrelation.Size = new System.Drawing.Size(112, 16);
            this.m_checkBoxXYCorrelation.TabIndex = 2;
            this.m_checkBoxXYCorrelation.Text = "X/Y Correlation";
            this.m_checkBoxXYCorrelation.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxXYCorrelation.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxCentralTendencyMedian
            // 
            this.m_checkBoxCentralTendencyMedian.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxCentralTendencyMedian.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxCentralTendencyMedian.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxCentralTendencyMedian.Location = new System.Drawing.Point(10, 61);
            this.m_checkBoxCentralTendencyMedian.Name = "m_checkBoxCentralTendencyMedian";
            this.m_checkBoxCentralTendencyMedian.Size = new System.Drawing.Size(112, 32);
            this.m_checkBoxCentralTendencyMedian.TabIndex = 1;
            this.m_checkBoxCentralTendencyMedian.Text = "Central Tendency (Median)";
            this.m_checkBoxCentralTendencyMedian.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // m_checkBoxCentralTendencyMean
            // 
            this.m_checkBoxCentralTendencyMean.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxCentralTendencyMean.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_checkBoxCentralTendencyMean.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_checkBoxCentralTendencyMean.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxCentralTendencyMean.Location = new System.Drawing.Point(10, 29);
            this.m_checkBoxCentralTendencyMean.Name = "m_checkBoxCentralTendencyMean";
            this.m_checkBoxCentralTendencyMean.Size = new System.Drawing.Size(112, 32);
            this.m_checkBoxCentralTendencyMean.TabIndex = 0;
            this.m_checkBoxCentralTendencyMean.Text = "Central Tendency (Mean)";
            this.m_checkBoxCentralTendencyMean.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_checkBoxCentralTendencyMean.CheckedChanged += new System.EventHandler(this.OnCheckBoxChanged);
            // 
            // StudiesPage
            // 
            this.Controls.Add(this.wizardPanel5);
            this.Name = "StudiesPage";
            this.Size = new System.Drawing.Size(488, 328);
            this.wizardPanel5.ResumeLayout(false);
            this.wizardPanel6.ResumeLayout(false);
            this.wizardPanel1.ResumeLayout(false);
            this.wizardPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		void IWizardPage.Load( Wizard wizard, PageInfo pageInfo ) 
		{
			m_wizard = wizard ;
			// Legend values stay hidden while this page is open. Apply turns them back on when the
			// user moves forward.
			m_pStat.LegendBoxObj.ShowValues = false ;
			UpdateLegendFocusLink() ;
		}

		int IWizardPage.Apply( Wizard wizard, int currentPage ) 
		{
			m_pStat.LegendBoxObj.ShowValues = true ;
			// Moves forward one page, so page 2 returns 3.
			return currentPage + 1 ;
		}

		WizardPageFlags IWizardPage.Flags 
		{ 
			get { return WizardPageFlags.None ; } 
		}

		Chart IWizardPage.Chart 
		{ 
			set 
			{
				m_chart = value ;
				// The chart must be set before Load, because every other member reads m_pStat. If
				// the chart has no Statistics extension, the cast gives null and later calls
				// throw.
				m_pStat = (Statistics)m_chart.Extensions.Find( typeof( Statistics ) ) ;
			} 
		}

		private void UpdateLegendFocusLink()
		{
			// The link names the action, which is the opposite of the current legend state.
			m_linkShowLegend.Text = ( !m_pStat.LegendBox ? "• Show " : "• Hide " ) + "Legend Box" ;
		}

		/// <summary>
		/// Flips the chart's legend box, refreshes the link text to match the new state, then
		/// repaints the preview.
		/// </summary>
		private void OnShowLegendLinklabelClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_pStat.LegendBox = !m_pStat.LegendBox ;  
			UpdateLegendFocusLink() ;
			m_panelWork.Invalidate() ;
		}
		private void OnCheckBoxChanged(object sender, EventArgs e)
		{
			UpdateStudies() ;
		}

		private void UpdateStudies()
		{    
			// The studies this page added are rebuilt from all boxes on every change. This keeps out
			// duplicates and fixes their order to the checkbox order, not the click order; the
			// studies the chart held before stay in front of them.
			foreach (Study study in m_pageStudies)
				if (m_pStat.Studies.Contains( study ))
					m_pStat.Studies.Remove( study ) ;
			// The index where this page's studies begin. For example, if the chart kept 2 studies
			// and Mean and Anova are checked, first is 2, the count becomes 4, and slots 2 and 3
			// are copied below.
			int first = m_pStat.Studies.Count ;
			if (m_checkBoxCentralTendencyMean.Checked)
				m_pStat.Studies.Add( StudyGroup.CentralTendencyMean ) ;
			if (m_checkBoxCentralTendencyMedian.Checked)
				m_pStat.Studies.Add( StudyGroup.CentralTendencyMedian ) ;
			if (m_checkBoxXYCorrelation.Checked)
				m_pStat.Studies.Add( StudyGroup.XYCorrelation ) ;
			if( m_checkBoxTwoPopulationsMean.Checked )
				m_pStat.Studies.Add( StudyGroup.TwoPopulations ) ;
			if( m_checkBoxMatched.Checked )
				m_pStat.Studies.Add( StudyGroup.MatchedPopulations ) ;
			if( m_checkBoxAnova.Checked )
				m_pStat.Studies.Add( StudyGroup.Anova ) ;
			if( m_checkBoxSpc.Checked )
				m_pStat.Studies.Add( StudyGroup.Spc ) ;
			// With no box checked this array has length 0, so the next rebuild removes nothing.
			m_pageStudies = new Study[m_pStat.Studies.Count - first] ;
			for (int i = first ; i < m_pStat.Studies.Count ; i++)
				m_pageStudies[i - first] = m_pStat.Studies[i] ;

			m_panelWork.Invalidate() ;
		}

		private void OnPanelWorkPaint(Object sender, PaintEventArgs e)
		{
			// The preview is drawn only here, so each change must call Invalidate on this panel to
			// show up.
			m_wizard.PaintChartInPane( e.Graphics, m_panelWork ) ;
		}
	}
}
