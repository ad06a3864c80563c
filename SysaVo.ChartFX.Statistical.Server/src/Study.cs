/*
 * Models statistical studies shown in a legend or as lines on a chart. Each study packs its kind
 * and its per-kind number into one integer id, reads its result from the calculators of a
 * Statistics object, and formats it as text. Attach stores the Statistics object and calls
 * Refresh, which fetches the calculator collection, sets cc to the number of results and calls
 * RefreshValue, whose base version repaints the legend and chart. StudyTest caches one test result
 * per calculator plus a combined one and draws them as passed, failed or a percentage.
 * StudyInteractive adds visibility, interactivity and axis choice, and StudyConstant turns each
 * result into a ConstantLine kept on the chart while the study is visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <include file='Study.xml' path='docs/class[@name="Study"]/*' />
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public class Study : IStudyItem, IPersistable
	{
		/// <summary>
		/// Packs the kind into the id as id = kind * 100 + per-kind number, decoded with / and %.
		/// The per-kind number must stay below 100 or it spills into the kind part.
		/// </summary>
		internal const int	IDMultiplier = 100;

		/// <summary>
		/// Null until Attach; most members return NaN or do nothing while it is null.
		/// </summary>
		internal Statistics	stats;
		internal int			id;
		internal string		text;
		internal bool			indented = true;
		internal bool			bold;

		/// <summary>
		/// Calculator collection taken from stats in Refresh; cc holds how many results this study
		/// has.
		/// </summary>
		internal CalculatorMulti calcs;
		internal int		cc;
		internal int		decimals = 4;
		/// <summary>
		/// NaN means no fixed value; any other value set through Value is returned by Get instead
		/// of a computed result.
		/// </summary>
		internal double	value		= double.NaN;
		internal bool			isCustom;
		internal bool			autoCalculate = true;

		//--- Init ---
		/// <include file='Study.xml' path='docs/method[@name="Study.Study_1"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Study() {
			this.id = 500;
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.Study_2"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Study(int id) : this() {
			this.id = id;
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.Study_3"]/*' />
		public Study(StudyType studyType, int id) : this() {
			// Example: a kind with enum value 3 and number 7 gives id 307.
			this.id = ((int)studyType * IDMultiplier) + id;
		}

		/// <summary>
		/// True when the encoded kind is Custom or less.
		/// </summary>
		internal bool SingleOnly() {
			// Decodes the kind; for id 307 the kind is 307 / 100 = 3.
			StudyType type = (StudyType)(this.id / IDMultiplier);
			return type <= StudyType.Custom;
		}

		//--- IPersistable ---

		void IPersistable.Serialize(bool read, IPersistBase p)
		{
			Serialize(read, p);
		}

		internal virtual void Serialize(bool read, IPersistBase p)
		{
			// Only these five values are persisted; a fixed value set through Value is not stored.
			p.Serialize("Text", ref text, null);
			p.Serialize("Id", ref this.id, -1);
			p.Serialize("Indented", ref indented, true);
			p.Serialize("Bold", ref bold, false);
			p.Serialize("Decimals", ref decimals, 4);
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.CreateStudy_1"]/*' />
		public static Study CreateStudy(Analysis analysis)
		{
			// Chooses the subclass from the analysis. Mean, Median, Mode, USL and LSL become
			// StudyConstant lines, and quartiles and sigma bands become StudyStripe with the side
			// given by StripeType. A few analyses get their own study class.
			switch (analysis) {
			case Analysis.Mean:
			case Analysis.Median:
			case Analysis.Mode:
			case Analysis.Usl:
			case Analysis.Lsl:
				return new StudyConstant(StudyType.Analysis, (int)analysis);
			case Analysis.LowerQuartile:
				return new StudyStripe(StudyType.Analysis, (int)analysis, StripeType.Under);
			case Analysis.UpperQuartile:
				return new StudyStripe(StudyType.Analysis, (int)analysis, StripeType.Over);
			case Analysis.RegressionLine:
				return new StudyRegression();
			case Analysis.Sigma1:
			case Analysis.Sigma2:
			case Analysis.Sigma3:
				return new StudyStripe(StudyType.Analysis, (int)analysis, StripeType.Middle);
			case Analysis.ZScores:
				return new StudyZScores();
			case Analysis.ErrorBars:
				return new StudyErrorBars();
			case Analysis.Lowess:
				return new StudyLowess();
		   }
			// Every other analysis becomes a plain Study whose result is only text from Get.
			return new Study(StudyType.Analysis, (int)analysis); 
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.CreateStudy_2"]/*' />
		public static Study CreateStudy(AnalysisMulti analysis)
		{
			switch (analysis) {
			case AnalysisMulti.OverallMean:
				return new StudyConstant(StudyType.AnalysisMulti, (int)analysis);
			}
			return new Study(StudyType.AnalysisMulti, (int)analysis); 
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.CreateStudy_3"]/*' />
		public static StudyTest CreateStudy(Test test)
		{
			return new StudyTest(StudyType.Test, (int)test);
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.CreateStudy_4"]/*' />
		public static StudyTest CreateStudy(TestMulti test)
		{
			return new StudyTest(StudyType.TestMulti, (int)test);
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.CreateStudy_5"]/*' />
		public static StudyFormula CreateStudy(DistributionFormula distribution)
		{
			return new StudyDistribution(distribution);
		}

		/// <summary>
		/// Repaints the legend first, then the whole chart area (Rectangle.Empty); does nothing
		/// before Attach.
		/// </summary>
		internal void Invalidate()
		{
			if (stats == null)
				return;
			if (stats.legend != null) {
				stats.legend.Invalidate();
			}

			if (stats.chart != null)
				stats.chart.Invalidate(Rectangle.Empty);
		}

		//--- Operation ---		
		internal virtual double Get(int c)	
		{
			// A value set through Value overrides the calculators.
			if (!double.IsNaN(value))
				return value;
			
			// Without statistics or calculators there is nothing to compute; Attach sets calcs
			// through Refresh right after stats.
			if (stats == null || calcs.Count == 0)
				return double.NaN;

			// -1 asks for the combined result, and with a single calculator that is the same as
			// calculator 0.
			if (c == -1 && this.calcs.Count == 1)
				c = 0;

			StudyType type		= (StudyType)(this.id / IDMultiplier);
			int id		= (this.id % IDMultiplier);

			switch (type) {
			case StudyType.Analysis:
				// An Analysis result needs a specific calculator, so -1 with several calculators
				// gives NaN; AnalysisMulti is computed over the whole collection and ignores c.
				return (c == -1) ? double.NaN : calcs[c].Get((Analysis)id);
			case StudyType.AnalysisMulti:
				return this.calcs.Get((AnalysisMulti)id);
			default:
				return double.NaN; // tests are treated in a derived class
			}
		}

		internal virtual void Attach(Statistics statistics)
		{
			// The statistics are refreshed before this study, so the calculators it reads are up
			// to date.
			this.stats = statistics;
			if (stats != null)
				stats.Refresh();

			Refresh();
		}

		internal virtual void Detach() 
		{
			Invalidate();
			this.stats = null;
		}

		internal virtual void Refresh()
		{
			if (stats != null) {
				this.calcs = stats.Calculators;
				StudyType type = (StudyType)(this.id / IDMultiplier);
				// Analysis and Test evaluate once per calculator; every other kind has a single
				// result.
				this.cc = type == StudyType.Analysis || type == StudyType.Test
					? this.calcs.Count
					: 1;
				// Rebuilds the legend image, then RefreshValue, overridden in subclasses, updates
				// the value and repaints.
				if (stats.legend != null)
					stats.legend.RebuildImage(true);
				RefreshValue();
			}
		}

		internal virtual void RefreshValue()
		{
			Invalidate();
		}

		/// <summary>
		/// Raises StudyChanged for this study and repaints.
		/// </summary>
		internal virtual void OnChanged()
		{
			if (stats != null)
				stats.OnStudyChanged(new StudyChangedEventArgs(this));
			Invalidate();
		}

		/// <summary>
		/// Formats a result with Decimals digits in the culture of the statistics, or in the
		/// current culture before Attach. Example: 1234.5 with 4 decimals uses format N4 and gives
		/// 1,234.5000 under an English culture.
		/// </summary>
		internal string Format(double val)
		{
			if (double.IsNaN(val)) {
				StudyType type = (StudyType)(this.id / IDMultiplier);
				// A missing value becomes blanks as wide as the decimal count for kinds below
				// Custom, and null for the others.
				return type < StudyType.Custom ?
					new string(' ', decimals) :
					null;
			}
			else return val.ToString("N" + this.decimals,
				stats != null ? stats.Culture : CultureInfo.CurrentCulture);
		}

		// --- implements IStudyItem ---
		#region IStudyItem

		bool IStudyItem.Interactive {
			get { return false; }
		}

		bool IStudyItem.Visible {
			get { return false; }
			set { ;}
		}

		Color IStudyItem.Color {
			get { return Color.Empty; }
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.Draw_1"]/*' />
		string IStudyItem.Draw(int calcNum)
		{
			// Legend text for one calculator, or for the combined result when calcNum is -1.
			return Format(Get(calcNum));
		}

		bool IStudyItem.Draw(IGraphicsEx graphics, Rectangle bounds, bool draw, int c, int t)
		{
			return false;
		}
		bool IStudyItem.DrawLegend(IGraphicsEx g, Rectangle r, bool draw, int c, int t)
		{
			return false;
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Text"]/*' />
		[NotifyParentProperty(true)]
		public virtual string Text {
			get {
				// The text is looked up once in the resources, using the id as a string, and kept
				// in the field; before Attach it stays null.
				if (text == null && stats != null)
					text = stats.Res(this.id.ToString());
				return text;
			}
			set { 
				text = value; 
				Invalidate();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Indented"]/*' />
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		public bool Indented {
			get { return indented; } 
			set { 
				indented = value; 
				Invalidate();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Bold"]/*' />
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool Bold {
			get { return bold; }
			set {
				bold = value; 
				Invalidate();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Decimals"]/*' />
		[DefaultValue(4)]
		[NotifyParentProperty(true)]
		public int Decimals { 
			get { return decimals; }
			set {
				decimals = value;
				Invalidate();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Value"]/*' />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Value {
			get { return value; }
			set { 
				this.value = value; 
				RefreshValue();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.ID"]/*' />
		[Browsable(false)]
		public int ID { get { return this.id; } }

		/// <include file='Study.xml' path='docs/method[@name="Study.ToString_1"]/*' />
		public override string ToString()
		{
			return Text;
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.ShouldSerializeText"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeText()
		{
			return this.text != null;
		}
		#endregion
	}

	/// <include file='Study.xml' path='docs/class[@name="StudyTest"]/*' />
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public class StudyTest : Study, IStudyItem
	{
		/// <summary>
		/// Holds one result per calculator at index c + 1, with the combined result (c = -1) at
		/// index 0. Refresh fills it and Draw reads it.
		/// </summary>
		private double[] values;
		/// <summary>
		/// Static, so the resource strings are looked up once, from the first study drawn, and
		/// shared by every StudyTest.
		/// </summary>
		private static string passed;
		private static string failed;
		/// <summary>
		/// -1 means the Statistics confidence is used once the study is attached.
		/// </summary>
		private int confidence = -1;
		private bool showConfidence = false;

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyTest_1"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyTest() {
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyTest_2"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyTest(int id) : base(id) {
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyTest_3"]/*' />
		public StudyTest(StudyType studyType, int id) : base(studyType, id) {
		}

		internal override void Serialize(bool read, IPersistBase p)
		{
			base.Serialize(read, p);
			p.Serialize("Confidence", ref confidence, -1);
			p.Serialize("ShowConfidence", ref showConfidence, false);
		}

		internal override double Get(int c)
		{
			// Unlike the base Get, a fixed Value is not consulted here.
			if (stats == null || calcs.Count == 0)
				return double.NaN;

			if (c == -1 && this.calcs.Count == 1)
				c = 0;

			// Confidence is a percentage; 95 becomes 0.95.
			double confidence = this.Confidence / 100.0;
			StudyType type		= (StudyType)(this.id / Study.IDMultiplier);
			int id			= this.id % IDMultiplier;

			switch (type) {
			case StudyType.Test:
				// With ShowConfidence the numeric test result is returned; otherwise the pass or
				// fail outcome at the chosen confidence becomes 1 or 0.
				if (showConfidence) {
					return (c == -1) ? double.NaN : calcs[c].PerformTest((Server.Test)id);
				}
				return (c == -1) ? double.NaN : calcs[c].PerformTest((Server.Test)id, confidence) ? 1 : 0;
			case StudyType.TestMulti:
				if (showConfidence) {
					return calcs.PerformTest((TestMulti)id);
				}
				return calcs.PerformTest((TestMulti)id, confidence) ? 1 : 0;
			case StudyType.AnalysisMulti:
			default:
				return double.NaN;
			}
		}

		internal override void Refresh()
		{
			base.Refresh();
			// Allocates cc + 1 slots. For example, 3 calculators give 4 slots: slot 0 holds
			// Get(-1) and slots 1 to 3 hold calculators 0 to 2.
			values = new double[cc + 1];
			values[0] = Get(-1);
			for (int i = 0; i < this.cc; ++i) {
				values[i + 1] = Get(i);
			}
		}

		string IStudyItem.Draw(int calcNum)
		{
			StudyType type = (StudyType)(this.id / Study.IDMultiplier);
			// A TestMulti has one result for all calculators, so it always shows the combined
			// slot.
			if (type == StudyType.TestMulti)
				calcNum = -1;

			if (passed == null)
				passed = this.stats.Res("passed");
			if (failed == null)
				failed = this.stats.Res("failed");
			
			// calcNum + 1 turns -1 into slot 0; Refresh must have filled values before this runs.
			double val = this.values[calcNum + 1];
			if (showConfidence)
			{				
				// A numeric result is shown as a percentage with the study's decimals; for
				// example, 0.95 with 4 decimals gives 95.0000%.
				return !double.IsNaN(val) ?
					Format(val * 100) + "%"
					: string.Empty;
			} else
			{
				// Any nonzero result shows the passed text, zero shows the failed text, and NaN
				// gives an empty string.
				return !double.IsNaN(val) ?
					(val != 0) ?
					  passed :
					  failed
					: string.Empty;
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyTest.Confidence"]/*' />
		[NotifyParentProperty(true)]
		public int Confidence { 
			// Before Attach the raw field is returned, which may be -1.
			get {
				return stats != null ?
					(confidence != -1) ? confidence : stats.Confidence :
					confidence;
			}
			set {
				confidence = value;
				Refresh();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyTest.ShowConfidence"]/*' />
		[NotifyParentProperty(true), DefaultValue(false)]
		public bool ShowConfidence {
			get { return showConfidence; } 
			set {
				showConfidence = value;
				Refresh();
			}
		}

		/// <include file='Study.xml' path='docs/method[@name="StudyTest.ShouldSerializeConfidence"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeConfidence()
		{
			return this.confidence != -1;
		}
	}




	/// <include file='Study.xml' path='docs/class[@name="StudyInteractive"]/*' />
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public abstract class StudyInteractive : Study, IPersistable, IStudyItem, IStudyElement
	{
		/// <summary>
		/// Changed only through Visible, which calls Activate or Inactivate when the value changes.
		/// </summary>
		internal bool visible;
		internal bool interactive = true;
		/// <summary>
		/// -1 means no fixed axis, and GetYAxis then falls back to the series' axis.
		/// </summary>
		internal int axis = -1;

		internal StudyInteractive() 
		{
		}
		
		/// <include file='Study.xml' path='docs/method[@name="Study.StudyInteractive_1"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyInteractive(int id) : base(id) {
		}

		internal StudyInteractive(StudyType studyType, int id) : base(studyType, id) {
		}

		internal override void Serialize(bool read, IPersistBase p)
		{
			base.Serialize(read, p);
			p.Serialize("Interactive", ref interactive, true);
			p.Serialize("Visible", ref visible, true);
			p.Serialize("Axis", ref axis, -1);
		}

		internal virtual void Activate()
		{
			Invalidate();
		}

		internal virtual void Inactivate()
		{
			Invalidate();
		}

		internal override void Detach()
		{
			// Hides the study while stats is still set, so subclasses can remove what they added
			// to the chart before the reference is cleared.
			Visible = false;
			base.Detach();
		}

		internal virtual Color GetColor() 
		{
			if (stats != null && stats.ScaleInfo != null)
				return stats.ScaleInfo.GetSeriesColor(this.id);
			return Color.Empty;
		}

		internal int GetYAxis(int seriesNumber)
		{
			// An axis selected on the statistics object takes priority. Otherwise the study's own
			// Axis is used, or the series' Y axis when Axis is -1. Requires stats to be set.
			int ax = stats.SelectedAxis;
			if (ax != -1)
				return ax;

			if (axis == -1)
				return (int)stats.chart.Series[seriesNumber].YAxis;

			return axis;
		}

		// --- implements IStudyItem ---
		#region IStudyItem

		/// <include file='Study.xml' path='docs/property[@name="Study.Interactive"]/*' />
		[NotifyParentProperty(true), DefaultValue(true)]
		public bool Interactive { 
			get { return interactive; }
			set { 
				interactive = value;
				Invalidate();	
			}
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.Draw_2"]/*' />
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible {
			get { return visible; }
			set {
				// Activate or Inactivate runs before the field changes, and only on an actual
				// change, so setting the same value again does nothing.
				if (value != visible) {
					if (value)
						this.Activate();
					else
						this.Inactivate();
					visible = value;
				}
			}
		}

		string IStudyElement.GetLabel(int index)
		{
			return Text;
		}

		bool IStudyElement.DrawLayer(IGraphicsEx graphics, Rectangle bounds, bool repaintTitle, int maxWidth, int maxHeight)
		{
			return false;
		}

		bool IStudyElement.DrawOverlay(IGraphicsEx graphics, Rectangle bounds, bool repaintTitle, int maxWidth, int maxHeight)
		{
			return false;
		}

		Color IStudyElement.Color {
			get { return GetColor(); }
		}

		/// <include file='Study.xml' path='docs/property[@name="Study.Axis"]/*' />
		[NotifyParentProperty(true), DefaultValue(-1)]
		public virtual int Axis { 
			get { return axis; }
			set { 
				axis = value;
				// Refresh lets subclasses recompute with the new axis.
				Refresh();
			}
		}
		#endregion
	}

	/// <include file='Study.xml' path='docs/class[@name="StudyConstant"]/*' />
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyConstant : StudyInteractive, IStudyItem
	{
		/// <summary>
		/// One ConstantLine per result (cc), created lazily by CreateConstants; null until the
		/// study is first activated or its lines are read through ConstantLines.
		/// </summary>
		private ConstantLine[] constants;
		/// <summary>
		/// Serialize sets this to its isStoring argument. When it is true, the next Refresh skips
		/// removing and re-adding lines and then clears it.
		/// </summary>
		private bool suppressScale;
		private Color color = Color.Empty;
		private System.Drawing.Drawing2D.DashStyle lineStyle;
		private int lineWidth = 1;
		private bool showLabel;

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyConstant_1"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyConstant() {
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyConstant_2"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyConstant(int id) : base(id) {
		}

		/// <include file='Study.xml' path='docs/method[@name="Study.StudyConstant_3"]/*' />
		public StudyConstant(StudyType studyType, int id) : base(studyType, id) {
		}

		internal override void Serialize(bool isStoring, IPersistBase p)
		{
			base.Serialize(isStoring, p);
			p.Serialize("Color", ref color, Color.Empty);
			p.Serialize("LineWidth", ref lineWidth, 2);
			lineStyle = (System.Drawing.Drawing2D.DashStyle)p.Serialize("LineStyle", (Enum)lineStyle, 
				System.Drawing.Drawing2D.DashStyle.Solid);
			p.Serialize("ShowLabel", ref showLabel, false);
			constants = (ConstantLine[])p.Serialize(null, constants, null, ObjFlags.Collection);
			// After a write, the next Refresh skips removing and re-adding lines; after a read it
			// does not skip them, so that the lines read reach the chart.
			suppressScale = isStoring;
		}

		private ConstantLine CreateLine(int c)
		{
			ConstantLine line = new ConstantLine();
			line.Flags = ConstantFlag.Visible;
			line.Alignment = StringAlignment.Far;
			line.LineAlignment = StringAlignment.Center;
			return line;
		}

		private void CreateConstants()
		{
			// On first use, builds one line per result, applies the style, then sets their values.
			if (constants == null) {
				this.constants = new ConstantLine[this.cc];
				for (int i = 0; i < this.cc; ++i)
					constants[i] = CreateLine(i);
				UpdateConstants();
				RefreshValue();
			} else if (constants.Length != this.cc) {
				// create new if count differs
				ConstantLine[] old = this.constants;
				// When cc changes, existing lines are kept up to the new count and new ones are
				// created for the rest. For example, going from 2 to 3 keeps 2 lines and adds 1,
				// and going from 3 to 2 keeps the first 2.
				int oldLength = old.Length;
				this.constants = new ConstantLine[this.cc];
				Array.Copy(old, 0, constants, 0, Math.Min(this.cc, oldLength));
				if (this.cc > oldLength) {
					for (int i = oldLength; i < this.cc; ++i)
						constants[i] = CreateLine(i);
				}
				UpdateConstants();
			}
		}

		/// <summary>
		/// Copies the current colour, style, width, text and label setting to every line.
		/// </summary>
		private void UpdateConstants()
		{
			if (this.constants == null)
				return;
			for (int i = 0; i < this.cc; ++i) {
				ConstantLine line = constants[i];
				line.Color = this.Color;
				line.Style = this.lineStyle;
				line.Width = this.lineWidth;
				line.Text = Text;
				line.ShowText = this.showLabel;
			}
		}

		internal override void Refresh()
		{
			if (suppressScale)
			{
				base.Refresh();
				this.suppressScale = false;
				return;
			}

			// A visible study takes its lines off the chart, refreshes (which may resize the line
			// array), then puts them back, so the lines of the old count are removed first.
			if (this.visible)
				Inactivate();
			base.Refresh();
			if (this.visible)
				Activate();
		}

		internal override void Activate()
		{
			if (this.stats != null) {
				CreateConstants();
				// Adds every line to the chart's constant lines; Inactivate later finds each one
				// by searching the same collection.
				ConstantLineCollection plines = this.stats.chart.ConstantLines;
				foreach (ConstantLine line in this.constants)
					plines.Add(line);
			}
		}

		internal override void Inactivate()
		{
			if (this.stats == null || this.constants == null)
				return;

			ConstantLineCollection plines = this.stats.chart.ConstantLines;
			foreach (ConstantLine line in this.constants) {
				// Lines not found in the chart collection are skipped.
				int index = plines.IndexOf(line);
				if (index >= 0)
					plines.RemoveAt(index);
			}
		}

		internal override void RefreshValue()
		{
			base.RefreshValue();
			
			// Before the lines exist there is nothing to update; Activate sets their values when
			// CreateConstants builds them.
			if (constants == null)
				return;

			CreateConstants();
			for (int i = 0; i < this.cc; ++i) {
				ConstantLine ln = constants[i];								
				double val = Get(i);

				// A NaN result leaves the line's previous value and axis unchanged.
				if (!double.IsNaN(val)) {
					ln.Value = val;
					// Each line is tied to the series of its calculator and to the Y axis that
					// GetYAxis picks for that series.
					int cax = calcs[i].AX;
					ln.Series = cax;
					ln.Axis = (AxisItem)GetYAxis(cax);
				}
			}
		}

		//--- properties ---
		#region Text, Color, LineStyle, LineWidth, ShowLabel, ConstantLines
		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.Text"]/*' />
		[NotifyParentProperty(true)]
		public override string Text {
			get { return base.Text; }
			set { 
				base.Text = value; 
				UpdateConstants();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.Color"]/*' />
		[NotifyParentProperty(true)]
		public Color Color {
			// An explicit colour wins. With no colour set, a line that shows its label gets
			// Color.Empty, and otherwise it gets the series colour from ScaleInfo.
			get { return this.color.IsEmpty ? showLabel ? Color.Empty : this.GetColor() : this.color;	}
			set {
				this.color = value;
				UpdateConstants();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.LineStyle"]/*' />
		[DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid)]
		[NotifyParentProperty(true)]
		public System.Drawing.Drawing2D.DashStyle LineStyle {
			get { return lineStyle; }
			set {
				lineStyle = value;
				UpdateConstants();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.LineWidth"]/*' />
		[DefaultValue(1), NotifyParentProperty(true)]
		public int LineWidth {
			get { return lineWidth; }
			set {
				lineWidth = value; 
				UpdateConstants();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.ShowLabel"]/*' />
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool ShowLabel {
			get { return showLabel; }
			set {
				showLabel = value; 
				UpdateConstants();
			}
		}

		/// <include file='Study.xml' path='docs/property[@name="StudyConstant.ConstantLines"]/*' />
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.ICollection ConstantLines { 
			get {
				// Reading the lines creates them if needed, so this getter can allocate lines
				// before the study is visible.
				CreateConstants();
				return constants;
			}
		}

		/// <include file='Study.xml' path='docs/method[@name="StudyConstant.ShouldSerializeColor"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeColor()
		{
			return !this.color.IsEmpty;
		}
		#endregion
	}

}
