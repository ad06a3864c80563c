namespace SysaVo.ChartFX.Statistical.Server
{
	using System;
	using System.Collections;
	using System.ComponentModel;

	/// <summary>
	/// StudiesCollection class contains a collection of Study objects.
	/// </summary>
	public sealed class StudiesCollection : System.Collections.CollectionBase
	{
		private Statistics m_Statistics;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StudiesCollection"/> class.
		/// </summary>
		public StudiesCollection()
		{}

		internal StudiesCollection(Statistics statistics)
		{
			m_Statistics = statistics;
		}

		#endregion
		#region Methods

		internal void RefreshAll()
		{
			foreach (Study study in List)
				study.Refresh();
		}

		internal void DetachAll()
		{
			foreach (Study study in List)
				study.Detach();
		}

		internal void AttachAll(Statistics statistics)
		{
			// The engine is stored first so that studies added later are linked to this same
			// engine.
			m_Statistics = statistics;
			foreach (Study study in List)
				study.Attach(statistics);
		}

		protected override void OnInsert(int index, Object value)
		{
			// This runs before the item is stored, so if Attach throws, the study is not added.
			base.OnInsert(index, value);
			Study study = value as Study;
			if (study != null)
				study.Attach(m_Statistics);
		}
		
		// The owner is refreshed once the list has changed, so that what depends on the number of
		// studies (the legend command, the legend rows) sees the new list.
		protected override void OnInsertComplete(int index, Object value)
		{
			base.OnInsertComplete(index, value);
			if (m_Statistics != null)
				m_Statistics.Refresh();
		}

		protected override void OnRemoveComplete(int index, Object value)
		{
			base.OnRemoveComplete(index, value);
			if (m_Statistics != null)
				m_Statistics.Refresh();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			if (m_Statistics != null)
				m_Statistics.Refresh();
		}

		protected override void OnRemove(int index, Object value)
		{
			// Studies are unlinked while they are still in the list; base.OnRemove runs only
			// afterwards.
			Study study = value as Study;
			if (study != null)
				study.Detach();
			base.OnRemove(index, value);
		}

		protected override void OnClear()
		{
			// CollectionBase calls OnClear before it empties the list, so DetachAll still sees
			// every study and unlinks each one from the engine.
			base.OnClear();
			DetachAll();
			// Repaints the chart area so the cleared studies disappear from it; this is skipped
			// when there is no engine or no chart area.
			if (m_Statistics != null && m_Statistics.chart != null)
				m_Statistics.chart.Invalidate(true);
		}

		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		public void Add(Study obj)
		{
			List.Add(obj);
		}

		public StudyCustom AddTitle(String text)
		{
			StudyCustom studyCustom = new StudyCustom(0,text);
			Add(studyCustom);
			return studyCustom;
		}

		public void Add(StudyGroup group)
		{
			// The groups read their titles through m_Statistics, so that field must be set. A
			// collection built with the parameterless constructor fails here. A group value not
			// listed adds nothing.
			switch (group)
			{
				case StudyGroup.CentralTendencyMean:
					AddTitle(m_Statistics.Res("ct"));
					Add(Analysis.Mean);
					Add(Analysis.Range);
					Add(Analysis.StandardDeviation);
					Add(Analysis.Variance);
					Add(Analysis.StandardError);
					Add(Analysis.Skewness);
					Add(Analysis.Kurtosis);
					Add(Analysis.ZScores);
					Add(Analysis.ErrorBars);
					break;
				case StudyGroup.CentralTendencyMedian:
					AddTitle(m_Statistics.Res("ct"));
					Add(Analysis.Median);
					Add(Analysis.Range);
					Add(Analysis.LowerQuartile);
					Add(Analysis.UpperQuartile);
					Add(Analysis.IQR);
					break;
				case StudyGroup.XYCorrelation:
					AddTitle(m_Statistics.Res("xy"));
					Add(Analysis.RegressionLine);
					Add(Analysis.PearsonCorrelationCoefficient);
					Add(Analysis.CoefficientOfDetermination);
					Add(Analysis.StandardErrorOfEstimate);
					Add(Test.RegressionFTest);
					Add(Test.RegressionTTest);
					break;
				case StudyGroup.TwoPopulations:
					AddTitle(m_Statistics.Res("2p"));
					Add(TestMulti.FTestEqual);
					Add(TestMulti.TTestMeans);
					break;
				case StudyGroup.MatchedPopulations:
					{
						AddTitle(m_Statistics.Res("mp"));
						Add(TestMulti.FTestEqual);
						Add(TestMulti.TTestMatched);
						break;
					}
				// Section titles come first, and each study follows the title it belongs under.
				// The rows under each title reuse the same treatments, error and total labels.
				case StudyGroup.Anova:
					AddTitle(m_Statistics.Res("anova"));
					AddTitle(m_Statistics.Res("sos"));
					{
						Study study;
						study = Add(AnalysisMulti.AnovaSSTR);
						study.Text = m_Statistics.Res("treatments");
						study = Add(AnalysisMulti.AnovaSSE);
						study.Text = m_Statistics.Res("error");
						study = Add(AnalysisMulti.AnovaSST);
						study.Text = m_Statistics.Res("total");
					}
					AddTitle(m_Statistics.Res("dof"));
					{
						Study study;
						study = Add(AnalysisMulti.AnovaDFNumerator);
						study.Text = m_Statistics.Res("treatments");
						study = Add(AnalysisMulti.AnovaDFDenominator);
						study.Text = m_Statistics.Res("error");
						study = Add(AnalysisMulti.AnovaDFTotal);
						study.Text = m_Statistics.Res("total");
					}
					AddTitle(m_Statistics.Res("ms"));
					{
						Study study;
						study = Add(AnalysisMulti.AnovaMSTR);
						study.Text = m_Statistics.Res("treatments");
						study = Add(AnalysisMulti.AnovaMSE);
						study.Text = m_Statistics.Res("error");
						study = Add(AnalysisMulti.AnovaF);
						// The two F rows are not indented, unlike the rows above them.
						study.Indented = false;
						study = Add(TestMulti.AnovaF);
						study.Indented = false;
					}
					break;
				case StudyGroup.Spc:
					AddTitle(m_Statistics.Res("spc"));
					Add(Analysis.Mean);
					Add(Analysis.Sigma1);
					Add(Analysis.Sigma2);
					Add(Analysis.Sigma3);
					Add(Analysis.Usl);
					Add(Analysis.Lsl);
					Add(Analysis.Cpk);
					Add(Test.Weco);
					break;
			}
		}

		public Study Add(Analysis analysis)
		{
			Study study = Study.CreateStudy(analysis);
			Add(study);
			return study;
		}

		public Study Add(AnalysisMulti analysis)
		{
			Study study = Study.CreateStudy(analysis);
			Add(study);
			return study;
		}

		public StudyTest Add(Test test)
		{
			StudyTest studyTest = Study.CreateStudy(test);
			Add(studyTest);
			return studyTest;
		}

		public StudyTest Add(TestMulti test)
		{
			StudyTest studyTest = Study.CreateStudy(test);
			Add(studyTest);
			return studyTest;
		}

		public StudyFormula Add(DistributionFormula distribution)
		{
			StudyFormula studyFormula = Study.CreateStudy(distribution);
			Add(studyFormula);
			return studyFormula;
		}
		
		#endregion
		#region Properties

		/// <summary>
		/// Gets the element at the specified index. In C#, this property is the indexer for the <see cref="StudiesCollection"/> class.
		/// </summary>
		public Study this[int n]
		{ get { return (Study)List[n]; } }
		
		#endregion
		#region Methods

		/// <summary>
		/// Inserts an element into the <see cref="StudiesCollection"/> at the specified index.
		/// </summary>
		public void Insert(int index, Study obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes a specific object from the collection.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// Occurs when the object cannot be removed.
		/// </exception>
		public void Remove(Study obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Returns a value indicating whether an item exists in the <see cref="StudiesCollection"/>.
		/// </summary>
		public bool Contains(Study obj)
		{
			return List.Contains(obj);
		}

		/// <summary>
		/// Copies the StudiesCollection elements to an existing one-dimensional Array, starting at the specified array index.
		/// </summary>
		public void CopyTo(Study[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Searches for the specified object and returns the zero-based index of the first occurrence within the entire <see cref="StudiesCollection"/>.
		/// </summary>
		public int IndexOf(Study obj)
		{
			return List.IndexOf(obj);
		}

		public Study Find(StudyType studyType, int id)
		{
			// The lookup key is the type times 100 plus the id, so type 2 with id 5 is looked up
			// as 205.
			id += (int)studyType * Study.IDMultiplier;
			return FindByKey(id);
		}

		internal Study FindByKey(int id)
		{
			// Returns the first study with a matching key, or null when none matches.
			foreach (Study study in List)
				if (study.ID == id)
					return study;
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRange(Study[] items)
		{
			// Each item goes through Add so that every study is linked to the engine; a null item
			// throws there.
			foreach (Study study in items)
				Add(study);
		}
		#endregion
	}
}
