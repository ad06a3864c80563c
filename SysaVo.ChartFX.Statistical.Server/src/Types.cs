/*
 * Declares the interface that study elements expose for labels, drawing and display state, along
 * with static helpers for fonts, pens, smoothing, toolbar docking and menus. It also declares the
 * enums and delegates that name studies, statistics, tests, distributions, box-plot parts and
 * stripe placements. The studies pass StudyType members and casts of Analysis members to their
 * base constructors.
 */
namespace SysaVo.ChartFX.Statistical.Server {
   using System;
   using System.Drawing;
   using System.Windows.Forms;
   using SysaVo.ChartFX.Base;
   using SysaVo.ChartFX.Extensions;
   using SysaVo.ChartFX.Internet.Server;
   
   /// <summary>
   /// StudyErrorBars, StudyZScores and StudyCustom list this interface; StudyZScores implements
   /// GetLabel explicitly to return null.
   /// </summary>
   interface IStudyElement {
      string GetLabel(int index);

      /// <summary>
      /// DrawLayer and DrawOverlay take the same arguments as a study's Draw.
      /// </summary>
      bool DrawLayer(IGraphicsEx graphics, Rectangle bounds, bool repaintTitle, int maxWidth, int maxHeight);

      bool DrawOverlay(IGraphicsEx graphics, Rectangle bounds, bool repaintTitle, int maxWidth, int maxHeight);

      bool Interactive {
         get;
      }

      Color Color {
         get;
      }

      string Text {
         get;
      }

      /// <summary>
      /// Visible and the two style flags below can be set as well as read.
      /// </summary>
      bool Visible {
         get;
         set;
      }

      bool Indented {
         get;
         set;
      }

      bool Bold {
         get;
         set;
      }
   }

    internal class ChartUtilities
    {
        internal static void SwapInts(ref Int32 first, ref Int32 second)
        {
            // Swaps through a temporary copy.
            Int32 temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// Only an owned font is disposed; the caller's reference is set to null either way, so a
        /// repeated call does nothing.
        /// </summary>
        internal static void DisposeFont(ref Font font, Boolean owned)
        {
            if (font != null)
            {
                if (owned)
                    font.Dispose();
                font = null;
            }
        }

        internal static void SetSmoothing(IGraphicsEx graphics, SmoothFlags flags)
        {
			graphics.Smooth = flags;
        }

        internal static void SetBarDocking(IBarImpl bar, Int32 position)
        {
            // Positions 0 to 3 map to Left, Top, Right and Bottom; any other value leaves the
            // docking unchanged.
            switch (position)
            {
                case 0:
                    bar.Docked = Docked.Left;
                    break;

                case 1:
                    bar.Docked = Docked.Top;
                    break;

                case 2:
                    bar.Docked = Docked.Right;
                    break;

                case 3:
                    bar.Docked = Docked.Bottom;
                    break;
            }
        }

        internal static void ShowBarMenu(IContainerX container, IBarImpl bar, Point point, Rectangle bounds, CommandEventHandler handler)
        {
            ICommandBar commands = container.Commands;
            // A point outside the bar bounds shows the window's own command menu at that point,
            // with no handler.
            if (!bounds.Contains(point))
            {
                IUIObject window = container.Window as IUIObject;
                Int32 position = window.GetCommandMenu(null, point.X, point.Y);
                commands.ShowCommandMenu(null, position, bar.Control, point, null, CommandMenuFlags.Popup, window);
                return;
            }
            // 29543 stays the choice when the docking is none of the four sides.
            Int32 id = 29543;
            switch (bar.Docked)
            {
                case Docked.Left:
                    id = 29543;
                    break;

                case Docked.Top:
                    id = 29544;
                    break;

                case Docked.Right:
                    id = 29545;
                    break;

                case Docked.Bottom:
                    id = 29546;
                    break;
            }
            // Offsets 103 to 106 mark the current side as checked before menu 0x66 opens with the
            // caller's handler.
            commands.GetCommandFromPos(id - 29440).Checked = true;
            commands.ShowCommandMenu(null, 0x66, bar.Control, point, handler, CommandMenuFlags.Popup, null);
        }

        internal static Font ChooseFont(Font font)
        {
            FontDialog dialog = new FontDialog();
            dialog.Font = font;
			// Cancelling returns the passed font unchanged.
			if (dialog.ShowDialog() == DialogResult.OK)
            {
                font = dialog.Font;
            }
            // The dialog is disposed only after its Font has been read.
            dialog.Dispose();
            return font;
        }

        internal static Pen CreatePen(Color color, float width)
        {
            // The caller must dispose the returned pen.
            return new Pen(color, width);
        }
   }

   public enum StudyGroup {
      CentralTendencyMean,
      CentralTendencyMedian,
      XYCorrelation,
      TwoPopulations,
      MatchedPopulations,
      Anova,
      Spc
   }

   /// <summary>
   /// StudyErrorBars and StudyZScores pass Analysis, and StudyCustom passes Custom.
   /// </summary>
   public enum StudyType {
      Analysis,
      Test,
      AnalysisMulti,
      TestMulti,
      Distribution,
      Custom
   }


   /// <summary>
   /// The studies pass (int) of members such as ErrorBars and ZScores as ids, so reordering members
   /// changes those numbers.
   /// </summary>
   public enum Analysis {
      Count,
      Min,
      Max,
      Sum,
      Median,
      Mean,
      Mode,
      Variance,
      StandardDeviation,
      CoefficientOfVariation,
      StandardError,
      LowerQuartile,
      UpperQuartile,
      IQR,
      Skewness,
      Range,
      Kurtosis,
      Covariance,
      PearsonCorrelationCoefficient,
      LinearRegressionM,
      LinearRegressionB,
      CoefficientOfDetermination,
      StandardErrorOfEstimate,
      SSR,
      SSE,
      SST,
      MSR,
      MSE,
      LinearRegressionT,
      LinearRegressionF,
      RegressionLine,
      ZScores,
      ErrorBars,
      Lowess,
      Sigma3,
      Sigma2,
      Sigma1,
      Usl,
      Lsl,
      Ppk,
      Pp,
      Cpk,
      Cp,
      Weco
   }

   /// <summary>
   /// Statistics computed across several series, used by the multi-series study types.
   /// </summary>
   public enum AnalysisMulti {
      EqualVariancesZ,
      PooledEstimator,
      SameVariancesT,
      SameVariancesDF,
      DifferentVariancesT,
      DifferentVariancesDF,
      MatchedSamplesT,
      MatchedSamplesDF,
      VariaceRatio,
      DFNumerator,
      DFDenominator,
      AnovaMSTR,
      AnovaSSTR,
      AnovaSSE,
      AnovaSST,
      AnovaMSE,
      AnovaDFNumerator,
      AnovaDFDenominator,
      AnovaDFTotal,
      AnovaF,
      AverageRange,	// R
      OverallMean,	// X
      SampleSize,	// n 
      OverallMin,   // X Min
      OverallMax    // X Max
   }

   public enum DistributionFormula {
      Normal,
      T,
      F,
      ChiSquare,
      CumulativeNormal,
      CumulativeT,
      CumulativeF,
      CumulativeChiSquare,
      InverseCumulativeNormal,
      InverseCumulativeT,
      InverseCumulativeF,
      InverseCumulativeChiSquare,
      Custom
   }

   public enum Test {
      RegressionTTest,
      RegressionFTest,
      Weco
   }

   public enum TestMulti {
      TTestMeans,
      TTestEqualVariances,
      TTestDifferentVariances,
      TTestMatched,
      FTestEqual,
      FTestGreater,
      AnovaF
   }

   /// <summary>
   /// Parts of a box plot, from the low whisker up to the outliers.
   /// </summary>
   public enum BoxPlotSeries {
      LowWhisker,
      LowBox,
      Median,
      HighBox,
      HighWhisker,
      OutLiers
   }

   public enum StripeType {
      Middle,
      Under,
      Over
   }

   public enum StatisticsCommandID {
      LegendBox
   }

   /// <summary>
   /// A function from one double to another.
   /// </summary>
   public delegate double FormulaDelegate(double x);

   /// <summary>
   /// The handler receives a StudyChangedEventArgs carrying the changed study.
   /// </summary>
   public delegate void StudyChangedEventHandler(Object sender, StudyChangedEventArgs e);
}
