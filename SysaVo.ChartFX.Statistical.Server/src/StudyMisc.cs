/*
 * Defines three studies and the event data for a study change. The error-bar study draws, for each
 * point of the selected series or of every series, a vertical bar spanning the value plus and
 * minus a deviation, capped by short horizontal ticks. The z-score study sets up an extra axis
 * whose range is the value axis range rescaled into standard deviations from one series' mean. It
 * shows that axis on activation and hides it on inactivation. The custom study starts
 * non-interactive with automatic calculation off, and it persists its interactivity, visibility
 * and color. The Analysis, MarkerSize and Series setters call OnChanged, which for the z-score
 * study rebuilds the axis while the study is visible.
 */
namespace SysaVo.ChartFX.Statistical.Server
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;

    using SysaVo.ChartFX.Base;
    using Internet = SysaVo.ChartFX.Internet.Server;

    /// <summary>
    /// The deviation comes from the base study's FixedValue when one is set; otherwise it is the
    /// per-series calculator's result for the chosen Analysis.
    /// </summary>
    [TypeConverter(typeof(InstanceDescriptorConverter))]
    public sealed class StudyErrorBars : StudyLine, IStudyElement
    {
        /// <summary>
        /// The default StandardError must stay equal to the DefaultValue attribute and to the
        /// serialization default.
        /// </summary>
        private Analysis analysis = Analysis.StandardError;
        /// <summary>
        /// Half-width of each cap tick in screen units; Draw converts it to output units with
        /// XScrToPrn.
        /// </summary>
        private int markerSize = 4;
		
		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyErrorBars() : base(StudyType.Analysis, (int)Analysis.ErrorBars)
        {
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyErrorBars(Int32 id) : base(id)
        {
        }

        /// <summary>
        /// The same call reads or writes depending on saving; the defaults passed match the field
        /// initializers.
        /// </summary>
        internal override void Serialize(Boolean saving, IPersistBase persist)
        {
            base.Serialize(saving, persist);
            persist.Serialize("MarkerSize", ref this.markerSize, 4);
            this.analysis = (Analysis)persist.Serialize("Analysis", this.analysis, Analysis.StandardError);
        }

        internal override Boolean Draw(IGraphicsEx g, Rectangle rec, Boolean repaintTitle, Int32 maxWidth, Int32 maxHeight)
        {
            Internet.Axis vAxis;
            Int32 top;
            Int32 bottom;
            Double value;
            Int32 low;
            Int32 high;
            Int32 halfHeight;
            Int32 point;
			Point pixel;
			Int32 series, lastSeries, markerSize;
            Int32 selectedSeries = base.stats.SelectedSeries, axisValue;

            // A SelectedSeries of -1 selects every series from 0 to cc - 1; any other value draws
            // only that series.
            if (selectedSeries == -1)
            {
                series = 0;
                lastSeries = base.cc - 1;
            }
            else
            {
                series = lastSeries = selectedSeries;
            }
            IData d = ((IChartData)base.stats.chart).Data;
            IDataArray values = d.Values;
            Int32 points = d.Points;
            Pen pen = base.MakePen();
			// This local shadows the field and holds the converted cap half-width.
			markerSize = base.stats.displayInfo.XScrToPrn(this.markerSize);

            for (; series <= lastSeries; ++series)
            {
                // A non-NaN FixedValue applies the same deviation to every series, replacing the
                // computed statistic.
                Double deviation = Double.IsNaN(base.FixedValue) ? base.calcs[series].Get(this.analysis) : base.FixedValue;
                axisValue = base.calcs[series].AX;
                vAxis = base.stats.chart.Axis[base.GetYAxis(axisValue)];
                for (point = 0; point < points; ++point)
                {
                    pixel = base.stats.chart.MarkerToPixel(axisValue, point);
                    value = values[series, point];
                    // low is the pixel of the smaller value; on an axis whose pixels grow
                    // downward, it is the larger pixel number.
                    low = vAxis.ValueToPixel(value - deviation);
                    high = vAxis.ValueToPixel(value + deviation);
                    // For example, low 120 and high 80 give 20; integer division turns a span of
                    // 41 into 20.
                    halfHeight = ((low - high) / 2);
                    // The bar is centred on the marker's Y, and only its height comes from the
                    // axis.
                    top = pixel.Y - halfHeight;
                    bottom = pixel.Y + halfHeight;
                    g.DrawLine(pen, pixel.X, top, pixel.X, bottom);
                    // Each cap is 2 * markerSize wide, centred on the bar.
                    g.DrawLine(pen, pixel.X - markerSize, top, pixel.X + markerSize, top);
                    g.DrawLine(pen, pixel.X - markerSize, bottom, pixel.X + markerSize, bottom);
                }
            }
            // The pen comes from MakePen and is released here after all series are drawn.
            pen.Dispose();
            return false;
        }

        [NotifyParentProperty(true)]
        [DefaultValue(Analysis.StandardError)]
        public Analysis Analysis
        {
            get
            {
                return this.analysis;
            }
            set
            {
                this.analysis = value;
                this.OnChanged();
            }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(4)]
        public Int32 MarkerSize
        {
            get
            {
                return this.markerSize;
            }
            set
            {
                this.markerSize = value;
                this.OnChanged();
            }
        }
    }

    /// <summary>
    /// Shows z-scores of one series as a second axis with gridlines beside the value axis.
    /// </summary>
    [TypeConverter(typeof(InstanceDescriptorConverter))]
    public sealed class StudyZScores : StudyInteractive, IStudyElement
    {
        private Color color;
        /// <summary>
        /// -1 means no axis is assigned yet; Activate then takes Axis.Count, the index just past
        /// the existing axes, and keeps it so later activations reuse the same axis.
        /// </summary>
        private Int32 scoresAxisIndex = -1;
        private Int32 series;

		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyZScores() : base(StudyType.Analysis, (int)Analysis.ZScores)
        {
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyZScores(Int32 id) : base(id)
        {
        }

        internal override void Serialize(Boolean saving, IPersistBase persist)
        {
            base.Serialize(saving, persist);
            persist.Serialize("ScoresAxis", ref this.scoresAxisIndex, -1);
        }

        internal override void Activate()
        {
            if (base.stats != null)
            {
                if (this.scoresAxisIndex == -1)
                {
                    this.scoresAxisIndex = base.stats.chart.Axis.Count;
                }
                Internet.Axis scoresAxis = base.stats.chart.Axis[this.scoresAxisIndex];
                // Uses the selected axis, or axis 0 when none is selected.
                Internet.Axis valueAxis = base.stats.chart.Axis[base.stats.SelectedAxis == -1 ? 0 : base.stats.SelectedAxis];
                scoresAxis.Gridlines = true;
                scoresAxis.Grid.Color = Color;
                Calculator calc = base.calcs[this.series];
                Double stdDev = calc.Get(Analysis.StandardDeviation);
				// Zero decimals and a step of 1 put one label at each whole standard deviation.
				scoresAxis.LabelsFormat.Decimals = 0;
                // Min is the z-score of the value axis minimum, e.g. (0 - 50) / 10 = -5; a zero
                // standard deviation gives infinite or NaN bounds.
                scoresAxis.Min = (valueAxis.Min - calc.Get(Analysis.Mean)) / stdDev;
                // For example, a value-axis max of 100 with mean 50 and deviation 10 gives 5.
                scoresAxis.Max = (valueAxis.Max - calc.Get(Analysis.Mean)) / stdDev;
				scoresAxis.Step = 1.0;
                // Copies the value axis's YAxis setting so the scores axis has the same
                // orientation.
                scoresAxis.YAxis = valueAxis.YAxis;
                scoresAxis.Visible = true;
                scoresAxis.Title.Text = Text;
            }
        }

        internal override void Inactivate()
        {
            // An index of -1 means Activate never ran, so there is no axis to hide.
            if (base.stats != null && this.scoresAxisIndex != -1)
            {
                base.stats.chart.Axis[this.scoresAxisIndex].Visible = false;
            }
        }

        internal override void OnChanged()
        {
            base.OnChanged();
            // The axis is rebuilt only while the study is visible, so a hidden study is not shown
            // again by a property change.
            if (base.visible)
            {
                this.Activate();
            }
        }

        /// <summary>
        /// This study supplies no per-index labels.
        /// </summary>
        String IStudyElement.GetLabel(int index)
        {
            return null;
        }

        [NotifyParentProperty(true)]
		public Color Color
        {
            get
            {
				// An empty color falls back to GetColor, so the grid follows the study's default
				// color until one is set.
				return this.color.IsEmpty ? this.GetColor() : this.color;
            }
            set
            {
                // The setter does not call OnChanged, so a new grid color appears at the next
                // Activate.
                this.color = value;
            }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        public Int32 Series
        {
            get
            {
				return this.series;
            }
            set
            {
                // The series number indexes base.calcs when Activate runs.
                this.series = value;
                this.OnChanged();
            }
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean ShouldSerializeColor()
        {
			// Following the designer convention, Color is persisted only when it was set
			// explicitly.
			return !this.color.IsEmpty;
        }
    }

    [TypeConverter(typeof(InstanceDescriptorConverter))]
    public sealed class StudyCustom : StudyInteractive, IStudyElement
    {
        private Color color;

		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyCustom()
        {
            // The parameterless and (id, text) constructors run Initialize; the id-only
            // constructor does not.
            this.Initialize();
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public StudyCustom(int id) : base(id)
        {
        }

        public StudyCustom(Int32 id, String text) : base(StudyType.Custom, id)
        {
            this.Initialize();
            // The text is assigned after the base constructor has run.
            base.text = text;
        }
 
        private void Initialize()
        {
            base.isCustom = true;
            base.autoCalculate = false;
			base.interactive = false;
        }

        internal override void Serialize(Boolean saving, IPersistBase persist)
        {
            base.Serialize(saving, persist);
			// Interactive and Visible are stored against a default of true, although Initialize
			// sets interactive to false.
			persist.Serialize("Interactive", ref this.interactive, true);
			persist.Serialize("Visible", ref this.visible, true);
			persist.Serialize("Color", ref this.color, Color.Empty);
        }

        [NotifyParentProperty(true)]
        public Color Color
        {
            get
            {
				return this.color.IsEmpty ? this.GetColor() : this.color;
            }
            set
            {
                this.color = value;
            }
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean ShouldSerializeColor()
        {
			return !this.color.IsEmpty;
        }
    }

    public sealed class StudyChangedEventArgs : EventArgs
    {
        private Study study;

        /// <summary>
        /// The internal constructor means only this assembly creates these arguments.
        /// </summary>
        internal StudyChangedEventArgs(Study study)
        {
            this.study = study;
        }

		/// <summary>Gets study object.</summary>
        public Study Study
        {
            get
            {
                return this.study;
            }
        }
    }
}
