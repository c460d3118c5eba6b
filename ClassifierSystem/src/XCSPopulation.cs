namespace Classifier_System
{
	using System;
	using System.Collections;

	/// <summary>
	/// The rule population is kept as an ArrayList of XCSClassifier; equal rules are merged into
	/// one entry with a numerosity count.
	/// </summary>
	internal class XCSPopulation : System.Collections.IEnumerable
    {
        public ArrayList population;

		public XCSPopulation()
		{
            population = new ArrayList();
		}

		/// <summary>
		/// Insert a new classifier rule into the population.
		/// </summary>
		public void InsertIntoPopulation(XCSClassifier newClassifier)
		{ 
			// A rule with the same action and the same condition under the same wildcard mask only
			// raises that entry's numerosity N; the new object is dropped.
			foreach(XCSClassifier tmp in population)
			{
				// check if classifier already inserted
				if (newClassifier.ActionMatch(tmp.Action))
				{
					if (newClassifier.ConditionEquals(tmp.Condition, tmp.WildCard))
					{
						tmp.N += 1;
						return;
					}
				}
			}

			// new classifier -> insert into population
			population.Add(newClassifier);
		}

		/// <summary>
		/// Calculates the avg. fitness, sum up all vores etc.
		/// </summary>
		/// <remarks>This function nees the classifiersize instead of popsize.</remarks>
		public void DeleteFromPopulation()
		{
			// Deletion begins only when the total numerosity reaches the limit N, not when the
			// list length does.
			int sumNr = 0;
			double sumFitness = 0;
			foreach(XCSClassifier tmp in population)
			{
				sumFitness += tmp.F;
				sumNr += tmp.N;
			}

			if (sumNr < XCSParameters.N)
				return;

			// The average fitness per micro-classifier is weighted by numerosity.
			sumFitness = sumFitness / sumNr;

			double summinvotes = 0.0;
			foreach(XCSClassifier tmp in population)
				summinvotes += DeletionVote(tmp, sumFitness);

			// Roulette wheel over the deletion votes: the second pass stops at the first rule
			// whose running vote total goes past a uniform point in [0, total).
			double choicepoint = XCSParameters.rand.NextDouble() * summinvotes;
			summinvotes = 0.0;
			foreach(XCSClassifier tmp in population)
			{
				summinvotes += DeletionVote(tmp, sumFitness);
				if (summinvotes > choicepoint)
				{
					// Only one copy of a rule is removed; the entry goes only when its last copy
					// does.
					if (tmp.N > 1)
                        tmp.N -= 1;
                    else
						population.Remove(tmp);

					// Leaving at once is required, because Remove changes the list the foreach
					// walks.
					return;
				}
			}
		}

		/// <summary>
		/// Calculate the vote for for deleting this classifier.
		/// </summary>
		/// <remarks>
		/// The probability that a classifier will be chosen to be deleted is 
		/// proportional to the action set size estimate of which it is a member. 
		/// If the fitness is significant lower than the avg. fitness in the pop,
		/// the deletion vote is also inverse proportional to the classifier’s fitness.
		/// </remarks>
		private double DeletionVote(XCSClassifier C, double avgFitness)
		{
			// The vote grows with action set size times numerosity. An experienced rule whose
			// fitness is below Delta times the average fitness times N is scaled up by avg times N
			// over F. Example: avg 1, N 1, F 0.05 gives 20 times the base vote.
			double tmp = C.ActionSetSize * C.N;
			if (C.Experience > XCSParameters.TauDel)
			{
				if (C.F < XCSParameters.Delta * avgFitness * C.N)
					tmp = tmp * (avgFitness * C.N / C.F);
			}
			return tmp;
		}

		/// <summary>
		/// Fitness-proportional choice among rules marked as being in the previous action set of
		/// user. If there are none, ret stays as it was.
		/// </summary>
		public void SelectOffspring(ref XCSClassifier ret, int user)
		{
			double fitnessSum = 0;
			
			foreach(XCSClassifier tmp in population)
			{
				if (tmp.GetPrevActionSet(user) == true)
					fitnessSum = fitnessSum + tmp.F;
			}

			double choicePoint = XCSParameters.rand.NextDouble() * fitnessSum;
			fitnessSum =0;
			foreach(XCSClassifier tmp in population)
			{
				if (tmp.GetPrevActionSet(user) == true)
				{
					fitnessSum += tmp.F;
					if (fitnessSum > choicePoint)
					{
						ret = tmp;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Makes a rule that matches state, with random extra wildcards, and an action not yet
		/// present. present must hold 2^ActionSize entries, and at least one must be false. Returns
		/// the action chosen.
		/// </summary>
		public ulong Cover(ulong state, ref bool [] present, int time)
		{
			ulong wc = 0;
			ulong chosenAction = 0;

			for (ulong i=0x1; (i ^ (0x1UL << XCSParameters.ConditionSize)) != 0x0; i <<= 1)
			{
				if (XCSParameters.rand.NextDouble() < XCSParameters.WildCardProb)
					wc = wc | i;
			}

			// The covering constructor sets the chosen action and the match and action set flags;
			// if an identical rule exists, only its numerosity rises.
			this.InsertIntoPopulation(new XCSClassifier(state, wc, ref present, ref chosenAction, time));

			return chosenAction;
		}

		/// <summary>
		/// Counts distinct entries, not summed numerosity.
		/// </summary>
		public int Size
        {
            get { return this.population.Count; }
        }

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new XCSEnumerator(population);
        }

        #endregion
    }
}
