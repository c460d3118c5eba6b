/*
 * Keeps the ZCS rules in an ArrayList with two running averages, mean strength and mean
 * 1/(1+strength), updated incrementally on each insert or removal while ZCSParameters.P holds the
 * count. Parents are picked by a strength-proportional roulette wheel, and rules are removed by a
 * wheel weighted toward weak rules. Covering builds a new rule for a state and swaps it in for a
 * removed one. Since strengths change elsewhere, RefreshAvgParam recomputes both averages from
 * scratch.
 */
using System.Text;
using System.Collections;

/// The main population class. Encapsulates all of the operations required on the population.
namespace Classifier_System
{
    public class ZCSPopulation : IEnumerable
    {
        #region Properties

        private ArrayList population;
        /// <summary>
        /// avgStrength times P serves as the total of the selection wheel; avgRevStr times P does
        /// the same for the removal wheel.
        /// </summary>
        double avgStrength;
        double avgRevStr;

        public double AvgStrength
        {
            get
            {
                return avgStrength;
            }
        }
        #endregion

        #region Constructors

        public ZCSPopulation()
        {
            population = new ArrayList();
            avgStrength = ZCSParameters.S0;
            // Both averages start from S0 rather than being computed from the new rules.
            avgRevStr = 1 / (1 + ZCSParameters.S0);
            for (int i = 0; i < ZCSParameters.P; i++)
                population.Add(new ZCSClassifier());
        }

        #endregion
        #region Methods
        public void Insert(ZCSClassifier classifier)
        {
            // Running mean update, done before P grows: P 400, mean 20 and a new rule of strength
            // 30 give (8000+30)/401, about 20.02.
            avgStrength = (ZCSParameters.P * avgStrength + classifier.Strength) / (ZCSParameters.P + 1);
            avgRevStr = (ZCSParameters.P * avgRevStr + 1 / (1 + classifier.Strength)) / (ZCSParameters.P + 1);
            ZCSParameters.P++;
            population.Add(classifier);
        }

        /// <summary>
        /// Spins a wheel in [0, mean*P) over cumulative strength. The first parent is taken out
        /// while the second is drawn, so one rule cannot be picked twice; a clone of it is then
        /// appended, moving it to the end of the list. Both returned parents are clones.
        /// </summary>
        public void SelectParents(ref ZCSClassifier parent1, ref ZCSClassifier parent2)
        {
            double sum = avgStrength * ZCSParameters.P * ZCSParameters.rand.NextDouble();
            double tmpSum = 0;
            int i = 0;
            foreach (ZCSClassifier clf in population)
            {
                tmpSum += clf.Strength;
                if (sum <= tmpSum)
                {
                    parent1 = (ZCSClassifier)clf.Clone();
                    // Averages and P shrink to match the removal.
                    avgStrength = (ZCSParameters.P * avgStrength - clf.Strength) / (ZCSParameters.P - 1);
                    avgRevStr = (ZCSParameters.P * avgRevStr - 1 / (1 + clf.Strength)) / (ZCSParameters.P - 1);
                    ZCSParameters.P--;
                    population.RemoveAt(i);
                    break;
                }
                i++;
            }

            sum = avgStrength * ZCSParameters.P * ZCSParameters.rand.NextDouble();
            tmpSum = 0;
            i = 0;
            foreach (ZCSClassifier clf in population)
            {
                tmpSum += clf.Strength;
                if (sum <= tmpSum)
                {
                    parent2 = (ZCSClassifier)clf.Clone();
                    avgStrength = (ZCSParameters.P * avgStrength + parent1.Strength) / (ZCSParameters.P + 1);
                    avgRevStr = (ZCSParameters.P * avgRevStr + 1 / (1 + parent1.Strength)) / (ZCSParameters.P + 1);
                    ZCSParameters.P++;
                    population.Add((ZCSClassifier)parent1.Clone());
                    break;
                }
                i++;
            }
        }

        public void Eliminate()
        {
            // Removal weight is 1/(1+strength): a rule of strength 0 weighs 1 and one of strength
            // 9 weighs 0.1, so weak rules are more likely to go.
            double sum = avgRevStr * ZCSParameters.P * ZCSParameters.rand.NextDouble();
            double tmpSum = 0;
            int i = 0;
            foreach (ZCSClassifier clf in population)
            {
                tmpSum += 1 / (1 + clf.Strength);
                if (sum <= tmpSum)
                {
                    avgStrength = (ZCSParameters.P * avgStrength - clf.Strength) / (ZCSParameters.P - 1);
                    avgRevStr = (ZCSParameters.P * avgRevStr - 1 / (1 + clf.Strength)) / (ZCSParameters.P - 1);
                    ZCSParameters.P--;
                    population.RemoveAt(i);
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// Each of the low CondSize bits of the wildcard mask is set with chance Pwld; cur doubles
        /// from 1 until it equals 1&lt;&lt;CondSize, e.g. 64 after 6 bits.
        /// </summary>
        public void Cover(ulong state)
        {
            ulong conditions = 0;
            ulong actions = 0;

            ulong cur = 1;
            while ((cur ^ ((ulong)1 << ZCSParameters.CondSize)) != 0)
            {
                if (ZCSParameters.rand.NextDouble() < ZCSParameters.Pwld)
                    conditions = conditions | cur;
                cur = cur << 1;
            }

            cur = 1;
            // Each action bit is set with chance one half.
            while ((cur ^ ((ulong)1 << ZCSParameters.ActSize)) != 0)
            {
                if (ZCSParameters.rand.NextDouble() < 0.5)
                    actions = actions | cur;
                cur = cur << 1;
            }
            
            // The new rule gets the current mean strength and joins the match set; one rule is
            // removed before it is inserted, so the count stays the same.
            ZCSClassifier cl = new ZCSClassifier(state, conditions, actions, avgStrength);
            cl.MatchSet = true;
            Eliminate();
            Insert(cl);
        }

        /// <summary>
        /// Divides by P, so P must equal the list length for the means to be right.
        /// </summary>
        public void RefreshAvgParam()
        {
            avgRevStr = 0;
            avgStrength = 0;
            foreach (ZCSClassifier cl in population)
            {
                avgRevStr += 1 / (1 + cl.Strength);
                avgStrength += cl.Strength;
            }

            avgRevStr /= ZCSParameters.P;
            avgStrength /= ZCSParameters.P;
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// Enumerates the live list, so adding or removing rules during a foreach changes which
        /// rules are visited.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new ZCSEnumerator(population);
        }

        public override string ToString()
        {
            StringBuilder strBld = new StringBuilder();
            foreach (ZCSClassifier cl in population)
            {
                strBld.AppendLine(cl.ToString());
            }
            return strBld.ToString();
        }

        #endregion
    }
}
