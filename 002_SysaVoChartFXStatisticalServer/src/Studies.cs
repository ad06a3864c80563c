using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// A stripe on the chart between the values its StripeType names.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyStripe : StudyInteractive, IStudyItem
	{
		private StripeType stripeType;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyStripe()
		{
		}

		public StudyStripe(StudyType studyType, int id, StripeType stripeType) : base(studyType, id)
		{
			this.stripeType = stripeType;
		}

		internal override void Activate()
		{
			throw new NotImplementedException();
		}

		internal override void Inactivate()
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The regression line of each calculator.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyRegression : StudyLine
	{
		public StudyRegression() : base(StudyType.Analysis, (int)Analysis.RegressionLine)
		{
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The LOWESS smoothed curve of each calculator.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyLowess : StudyLine
	{
		public StudyLowess() : base(StudyType.Analysis, (int)Analysis.Lowess)
		{
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The curve of a formula over the X axis.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public class StudyFormula : StudyLine
	{
		internal StudyFormula()
		{
		}

		internal StudyFormula(StudyType studyType, int id) : base(studyType, id)
		{
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The curve of a DistributionFormula.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyDistribution : StudyFormula
	{
		internal StudyDistribution()
		{
		}

		public StudyDistribution(DistributionFormula distribution) : base(StudyType.Distribution, (int)distribution)
		{
		}
	}
}
