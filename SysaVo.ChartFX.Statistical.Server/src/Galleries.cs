/*
 * Holds one instance of each of the nine statistical gallery kinds and keeps the chart's active
 * gallery in step with the Current enum value. UpdateProps turns current into a gallery object and
 * assigns it to the attached chart's GalleryObj, and SetGallery goes the other way, from a gallery
 * type back to an enum value. The gallery instances are either the ones built in the constructor,
 * which Attach(ExtensionManager) registers with a manager, or the instances a manager already
 * holds, which Attach(ExtensionManager, Statistics) swaps in. Persistence runs in two passes
 * chosen by the IsChartCore flag: one stores the selected gallery and the other stores each
 * gallery's own properties.
 */
using System;

using System.ComponentModel;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <include file='Galleries.xml' path='docs/class[@name="Galleries"]/*' />
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Galleries : IPersistable
	{
		/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/*' />
		public enum Gallery
		{
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="None"]/*' />
			None,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="BoxPlot"]/*' />
			BoxPlot,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="Histogram"]/*' />
			Histogram,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="FrequencyPolygon"]/*' />
			FrequencyPolygon,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="Ogive"]/*' />
			Ogive,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="Regression"]/*' />
			Regression,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="XChart"]/*' />
			XChart,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="RChart"]/*' />
			RChart,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="PChart"]/*' />
			PChart,
			/// <include file='Galleries.xml' path='docs/enum[@name="Galleries.Gallery"]/value[@name="NPChart"]/*' />
			NPChart
		}

		/// <summary>
		/// One instance per gallery kind. Serialize reassigns these fields on read, and so does
		/// Attach(ExtensionManager, Statistics), so the public properties may return different
		/// objects over the lifetime of this instance.
		/// </summary>
		BoxPlot			boxPlot;
		Histogram		histogram;
		FrequencyPolygon	polygonChart;
		Ogive				ogive;
		Regression			regression;
		XChart			xChart;
		RChart			rChart;
		PChart			pChart;
		NPChart			npChart;

		/// <summary>
		/// Selected gallery. Setting the field alone does not change the chart; only UpdateProps,
		/// called by the Current setter and by Attach(Statistics), pushes it to chart.GalleryObj.
		/// </summary>
		internal Gallery current;	
		/// <summary>
		/// Null until Attach(Statistics) copies the chart from the statistics object. While it is
		/// null, UpdateProps does nothing and a read does not sync current from the chart.
		/// </summary>
		internal Chart chart;

		//--- init ---
		/// <include file='Galleries.xml' path='docs/method[@name="Galleries.Galleries_1"]/*' />
		public Galleries()
		{
			// Each gallery gets a fresh instance here, so the properties have objects to return
			// even before any attach.
			this.boxPlot = new BoxPlot();
			this.regression = new Regression();
			this.histogram = new Histogram();
			this.polygonChart = new FrequencyPolygon();
			this.ogive = new Ogive();
			this.xChart = new XChart();
			this.rChart = new RChart();
			this.pChart = new PChart();
			this.npChart = new NPChart();
		}

		//--- IPersistable ---
		void IPersistable.Serialize(bool read, IPersistBase p)
		{
			// The chart-core pass stores only the selected gallery and any other pass stores only
			// the gallery properties, so the two kinds of data are written in separate passes.
			if ((p.Flags & ObjFlags.IsChartCore) != ObjFlags.None) {
				// On read with a chart attached, current is first set from the type of the gallery
				// the chart shows, so that is the value handed to the following Serialize call,
				// with Gallery.None as the default.
				if (read && chart != null) {
					SetGallery(chart.GalleryObj.GetType());
				}
				// save current gallery
				current = (Gallery)p.Serialize("Current", (Enum)current, (Enum)Gallery.None);
			} else {
				// Do not serialize current gallery
				// save properties of each gallery
				boxPlot = (BoxPlot)p.Serialize("BoxPlot", boxPlot, null, ObjFlags.Content);
				// The histogram is stored under the key IntervalCharts, not under its property
				// name; stored data depends on this key, so changing it stops data written with
				// the old key from being read back.
				histogram = (Histogram)p.Serialize("IntervalCharts", histogram, null, ObjFlags.Content);
				polygonChart = (FrequencyPolygon)p.Serialize("FrequencyPolygon", polygonChart, null, ObjFlags.Content);
				ogive = (Ogive)p.Serialize("Ogive", ogive, null, ObjFlags.Content);
				regression = (Regression)p.Serialize("Regression", regression, null, ObjFlags.Content);
				xChart = (XChart)p.Serialize("XChart", xChart, null, ObjFlags.Content);
				rChart = (RChart)p.Serialize("RChart", rChart, null, ObjFlags.Content);
				pChart = (PChart)p.Serialize("PChart", pChart, null, ObjFlags.Content);
				npChart = (NPChart)p.Serialize("NPChart", npChart, null, ObjFlags.Content);
			}
		}

		/// <summary>
		/// Registers all nine galleries with the manager; Detach removes the same nine, so both
		/// lists must change together when a gallery kind is added.
		/// </summary>
		internal void Attach(ExtensionManager exm)
		{
			exm.Add(boxPlot);
			exm.Add(histogram);
			exm.Add(polygonChart);
			exm.Add(ogive);
			exm.Add(regression);
			exm.Add(xChart);
			exm.Add(rChart);
			exm.Add(pChart);
			exm.Add(npChart);
		}

		internal void Detach(ExtensionManager exm)
		{
			exm.Remove(boxPlot);
			exm.Remove(histogram);
			exm.Remove(polygonChart);
			exm.Remove(ogive);
			exm.Remove(regression);
			exm.Remove(xChart);
			exm.Remove(rChart);
			exm.Remove(pChart);
			exm.Remove(npChart);
		}

		/// <summary>
		/// Hands the statistics object to every gallery, then takes its chart and applies current,
		/// so the chart shows the selected gallery as soon as the attach ends.
		/// </summary>
		internal void Attach(Statistics stats)
		{
			regression.Attach(stats);
			histogram.Attach(stats);
			polygonChart.Attach(stats);
			ogive.Attach(stats);
			boxPlot.Attach(stats);
			xChart.Attach(stats);
			rChart.Attach(stats);
			pChart.Attach(stats);
			npChart.Attach(stats);
			// Must come before UpdateProps, which does nothing while chart is null.
			this.chart = stats.chart;
			UpdateProps();
		}

		/// <summary>
		/// Replaces the locally built galleries with the instances already registered in the
		/// manager, so this object and the manager share the same gallery objects, then attaches
		/// them to the statistics.
		/// </summary>
		internal void Attach(ExtensionManager exm, Statistics stats)
		{
			this.regression = (Regression)exm.Find(typeof(Regression));
			this.histogram = (Histogram)exm.Find(typeof(Histogram));
			this.polygonChart = (FrequencyPolygon)exm.Find(typeof(FrequencyPolygon));
			this.ogive = (Ogive)exm.Find(typeof(Ogive));
			this.boxPlot = (BoxPlot)exm.Find(typeof(BoxPlot));
			this.xChart = (XChart)exm.Find(typeof(XChart));
			this.rChart = (RChart)exm.Find(typeof(RChart));
			this.pChart = (PChart)exm.Find(typeof(PChart));
			this.npChart = (NPChart)exm.Find(typeof(NPChart));
			Attach(stats);
		}

		/// <summary>
		/// Maps current to its gallery instance and assigns it to the chart; for example,
		/// Gallery.Ogive puts the ogive field on chart.GalleryObj.
		/// </summary>
		internal void UpdateProps()
		{
			if (chart != null) { 
				switch (current) {
				case Gallery.BoxPlot:
					chart.GalleryObj = boxPlot;
					break;
				case Gallery.Histogram:
					chart.GalleryObj = histogram;
					break;
				case Gallery.FrequencyPolygon:
					chart.GalleryObj = polygonChart;
					break;
				case Gallery.Ogive:
					chart.GalleryObj = ogive;
					break;
				case Gallery.Regression:
					chart.GalleryObj = regression;
					break;
				case Gallery.XChart:
					chart.GalleryObj = xChart;
					break;
				case Gallery.RChart:
					chart.GalleryObj = rChart;
					break;
				case Gallery.PChart:
					chart.GalleryObj = pChart;
					break;
				case Gallery.NPChart:
					chart.GalleryObj = npChart;
					break;
				default:
					// Gallery.None, or any value outside the enum, clears the chart's gallery
					// object.
					chart.GalleryObj = null;
					break;
				}
			}
		}

		/// <summary>
		/// Inverse of UpdateProps: turns a gallery type into the matching enum value.
		/// </summary>
		internal void SetGallery(System.Type t)
		{
			// Types are compared for exact equality, so a subclass of a gallery type, or any
			// unrelated type, sets current to Gallery.None.
			if(t == typeof(BoxPlot))
				current = Gallery.BoxPlot;
			else if(t == typeof(Histogram))
				current = Gallery.Histogram;				
			else if(t == typeof(FrequencyPolygon))
				current = Gallery.FrequencyPolygon;
			else if(t == typeof(Ogive))
				current = Gallery.Ogive;
			else if(t == typeof(Regression))
				current = Gallery.Regression;
			else if(t == typeof(XChart))
				current = Gallery.XChart;
			else if(t == typeof(RChart))
				current = Gallery.RChart;
			else if(t == typeof(PChart))
				current = Gallery.PChart;
			else if(t == typeof(NPChart))
				current = Gallery.NPChart;
			else
				current = Gallery.None;
		}

		//--- Properties ---
		#region Properties
		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.Current"]/*' />
		[Browsable(false), DefaultValue(Gallery.None)]
		public Gallery Current {
			get { return current; }
			set { 
				// Setting Current updates the chart immediately when one is attached. Before
				// attach the value is only stored, and Attach(Statistics) applies it later.
				current = value;
				UpdateProps();
			}
		}

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.BoxPlot"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BoxPlot BoxPlot { get { return boxPlot; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.Histogram"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Histogram Histogram { get { return histogram; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.FrequencyPolygon"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FrequencyPolygon FrequencyPolygon { get { return polygonChart; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.Ogive"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Ogive Ogive { get { return ogive; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.Regression"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Regression Regression { get { return regression; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.XChart"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public XChart XChart { get { return xChart; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.RChart"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RChart RChart { get { return rChart; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.PChart"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PChart PChart { get { return pChart; } }

		/// <include file='Galleries.xml' path='docs/property[@name="Galleries.NPChart"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public NPChart NPChart { get { return npChart; } }
		#endregion
	}
}
