using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Statistical.Designer;
using SysaVo.ChartFX.Statistical.Server;
using SysaVo.ChartFX.Wizard;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	public class DesignerTests
	{
		private static readonly double[,] ABC = { { 2, 4, 4, 4, 5, 5, 7, 9 }, { 0, 0, 0, 0, 0, 0, 0, 0 }, { 3, 5, 6, 7, 7, 8, 9, 11 } };

		private static T Find<T>(Control page, string name) where T : Control
		{
			// This searches nested controls too. A renamed control makes [0] throw, so the test
			// fails here rather than at an assert.
			return (T)page.Controls.Find(name, true)[0];
		}

		[Fact]
		public void StudiesPageBuildsTheStudiesAndTogglesTheLegend()
		{
			Chart chart = Host.NewChart(ABC);
			Statistics stats = Host.Attach(chart);
			Study mode = stats.Studies.Add(Analysis.Mode);
			StudiesPage page = new StudiesPage();
			IWizardPage wizardPage = page;
			Wizard.Wizard wizard = new Wizard.Wizard(chart);
			wizardPage.Chart = chart;
			wizardPage.Load(wizard, new PageInfo());
			Assert.False(stats.LegendBoxObj.ShowValues);

			Find<CheckBox>(page, "m_checkBoxSpc").Checked = true;
			Find<CheckBox>(page, "m_checkBoxCentralTendencyMean").Checked = true;
			// The study the chart held before stays first.
			Assert.Equal(20, stats.Studies.Count);
			Assert.Same(mode, stats.Studies[0]);
			// Mode plus ten central tendency and nine SPC studies make 20, or 11 without SPC.
			// Central Tendency is at 1 and SPC at 11 although SPC was checked first, so the order
			// is not the click order.
			Assert.Equal("Central Tendency", stats.Studies[1].Text);
			Assert.Equal("Statistical Process Control", stats.Studies[11].Text);
			Find<CheckBox>(page, "m_checkBoxSpc").Checked = false;
			Assert.Equal(11, stats.Studies.Count);
			Assert.Same(mode, stats.Studies[0]);

			LinkLabel link = Find<LinkLabel>(page, "m_linkShowLegend");
			Assert.Equal("• Show Legend Box", link.Text);
			// OnLinkClicked is protected, and invoking it raises LinkClicked as a user click
			// would.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
			Assert.True(stats.LegendBox);
			Assert.Equal("• Hide Legend Box", link.Text);

			Assert.Equal(4, wizardPage.Apply(wizard, 3));
			Assert.True(stats.LegendBoxObj.ShowValues);

			Control work = Find<Control>(page, "m_panelWork");
			Bitmap bmp = new Bitmap(work.Width, work.Height);
			work.DrawToBitmap(bmp, new Rectangle(0, 0, work.Width, work.Height));
			// RoyalBlue is the first colour of the stub ScaleInfo palette. One such pixel anywhere
			// in the panel passes.
			Assert.Contains(Enumerable.Range(0, work.Width).SelectMany(x => Enumerable.Range(0, work.Height).Select(y => bmp.GetPixel(x, y).ToArgb())), c => c == Color.RoyalBlue.ToArgb());
		}

		[Fact]
		public void ACopiedStatisticsComesBackWithItsStudiesValuesAndGallery()
		{
			Chart chart = Host.NewChart(ABC);
			Statistics stats = Host.Attach(chart);
			stats.Studies.Add(StudyGroup.CentralTendencyMedian);
			StudyConstant median = (StudyConstant)stats.Studies[1];
			median.Color = Color.Red;
			median.Visible = true;
			stats.Studies[2].Text = "Spread";
			stats.Studies[2].Decimals = 2;
			stats.Gallery.Current = Galleries.Gallery.Histogram;
			stats.Gallery.Histogram.ShowNormal = false;
			stats.SampleData = false;
			stats.Confidence = 90;
			stats.LegendBox = true;
			stats.IgnoredSeries = new[] { 1 };
			stats.SelectedSeries = 1;
			stats.AutoSelectSeries = false;
			stats.Freeze = true;

			// Each stream is read back in the order it was written, and the read adds Copy.
			MemoryStream settings = new MemoryStream(), core = new MemoryStream();
			((IPersistable)stats).Serialize(true, new BinaryPersist(settings, true, ObjFlags.Binary));
			((IPersistable)stats.Gallery).Serialize(true, new BinaryPersist(core, true, ObjFlags.IsChartCore));
			settings.Position = core.Position = 0;
			Statistics copy = new Statistics();
			((IPersistable)copy).Serialize(false, new BinaryPersist(settings, false, ObjFlags.Binary | ObjFlags.Copy));
			((IPersistable)copy.Gallery).Serialize(false, new BinaryPersist(core, false, ObjFlags.IsChartCore));
			Chart chart2 = Host.NewChart(new double[,] { { 1, 2 } });
			chart2.Culture = CultureInfo.InvariantCulture;
			Host.Attach(chart2, copy);

			Assert.Equal(stats.Studies.Cast<Study>().Select(s => s.GetType().Name + s.ID + s.Text), copy.Studies.Cast<Study>().Select(s => s.GetType().Name + s.ID + s.Text));
			// The copy is frozen, so this comes from the saved third ABC row and not from chart2's
			// values. Two decimals and InvariantCulture's point give 8.00.
			Assert.Equal("8.00", ((IStudyItem)copy.Studies[2]).Draw(1));
			// 4.5 and 7 are the medians of the first and third ABC rows; the ignored zero row has
			// no calculator.
			Assert.Equal(new double[] { 4.5, 7 }, chart2.ConstantLines.Select(l => l.Value));
			Assert.Equal(Color.Red.ToArgb(), chart2.ConstantLines[0].Color.ToArgb());
			Assert.Same(copy.Gallery.Histogram, chart2.GalleryObj);
			Assert.False(copy.Gallery.Histogram.ShowNormal);
			Assert.False(copy.SampleData);
			Assert.Equal(90, copy.Confidence);
			Assert.True(copy.LegendBox && copy.LegendBoxObj.Visible);
			Assert.Equal(new[] { 1 }, copy.IgnoredSeries);
			Assert.Equal(1, copy.SelectedSeries);
			Assert.False(copy.AutoSelectSeries);
			Assert.True(copy.Freeze);
			Assert.Single(chart2.Commands[CommandSets.AddIn].SubCommandID);
		}

		[Fact]
		public void ACultureSwitchKeepsTheGalleryAndFormatsInThatCulture()
		{
			Chart chart = Host.NewChart(ABC);
			Statistics stats = Host.Attach(chart);
			Study mean = stats.Studies.Add(Analysis.Mean);
			stats.Gallery.Current = Galleries.Gallery.Histogram;

			stats.Culture = new CultureInfo("de-DE");
			// The switch must keep the same Histogram instance, not build a new one.
			Assert.Same(stats.Gallery.Histogram, chart.GalleryObj);
			Assert.Same(stats.Gallery.Histogram, chart.Extensions.Find(typeof(Histogram)));
			// de-DE's comma separator, with four decimals on A's mean 5.
			Assert.Equal("5,0000", ((IStudyItem)mean).Draw(0));
			Assert.Equal("Statistics Legend Box", chart.Commands[stats.GetCommandID(StatisticsCommandID.LegendBox)].Text);
		}

		private class Editor : StudiesCollectionEditor
		{
			public Editor() : base(typeof(StudiesCollection)) { }
			/// <summary>
			/// SetItems is protected in CollectionEditor.
			/// </summary>
			public object Set(object collection, object[] items) { return SetItems(collection, items); }
		}

		[Fact]
		public void TheCollectionEditorSetsTheStudiesList()
		{
			Statistics stats = Host.Attach(Host.NewChart(ABC));
			stats.Studies.Add(Analysis.Mean);

			new Editor().Set(stats.Studies, new object[] { Study.CreateStudy(Analysis.Median), Study.CreateStudy(Test.Weco) });
			// The Mean added before is gone, so the editor replaces the list rather than
			// appending.
			Assert.Equal(new[] { "Median", "Western Electric Rules" }, stats.Studies.Cast<Study>().Select(s => s.Text));
		}
	}
}
