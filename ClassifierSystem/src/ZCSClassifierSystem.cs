/*
 * Runs one classifier system over a rule population: DetermineAction masks the input state, flags
 * the rules that match it, covers when no matching rule is strong enough, and picks an action by
 * strength-weighted roulette. ReceiveReward then shifts strength between the current and previous
 * action sets, refreshes the population averages, and sometimes runs the genetic algorithm. The
 * MatchSet and ActionSet flags on each rule carry state from DetermineAction to ReceiveReward, so
 * the two are called in that order. The numZCS index is passed to the rules' previous-action-set
 * accessors.
 */
using System;
using System.Text;

namespace Classifier_System
{
    public class ZCSClassifierSystem
    {
        private ZCSPopulation ruleSet;

        /// <summary>
        /// Holds the parent, crossover and mutated condition:action strings from the last
        /// GeneticAlgorithm run, joined with semicolons.
        /// </summary>
        private string gaInfo="";
        public ZCSClassifierSystem()
        {
            ruleSet = new ZCSPopulation();
        }

        public ulong DetermineAction(ulong state)
        {
            ulong action = 0;
            // Builds a mask of the low CondSize bits: with CondSize 4, ~0 << 4 ends in 0xF0 and
            // the outer ~ leaves 0xF, so bits of the state above the condition are dropped.
            action = ~(~action << ZCSParameters.CondSize);
            state&=action;
            // Covering is needed when no matching rule reaches Phi times the average strength,
            // including when nothing matches at all.
            bool cover = SetMatchSet(state);
            if (cover)
                ruleSet.Cover (state);
            action = SetActionSet();
            return action;
        }

        private bool SetMatchSet(ulong state)
        {
            bool cover=true;

            foreach(ZCSClassifier classifier in ruleSet)
            {
                if(classifier.ConditionMatch(state))
                {
                    classifier.MatchSet=true;
                    if (classifier.Strength >= ZCSParameters.Phi*ruleSet.AvgStrength)
                    cover=false;
                }
                else
                {
                    classifier.MatchSet=false;
                }
            }
            return cover;
        }
 
        private ulong SetActionSet()
        {
            //use Roulette Wheel selection to find action
            //and set actionset and matchset to true accordingly

            ulong action=0;
            double sumStrength=0;
            double testStrength=0;

            foreach(ZCSClassifier classifier in ruleSet)
            {
                if(classifier.MatchSet)
                    sumStrength+=classifier.Strength;
            }

            // Scales the total matching strength by a random value in [0,1) to pick a point on the
            // wheel. For strengths 2 and 6 with a draw of 0.5, the point is 4; the running sums
            // are 2 then 8, so the second rule's action wins. If no rule is flagged as matching,
            // nothing is picked and the action stays 0.
            sumStrength*=ZCSParameters.rand.NextDouble();

            foreach(ZCSClassifier classifier in ruleSet)
            {
                if(classifier.MatchSet)
                {
                    testStrength+=classifier.Strength;
                    if(sumStrength<=testStrength)
                    {
                        action=classifier.Action;
                        break;
                    }
                }
            }

            // Every matching rule that proposes the chosen action joins the action set, not only
            // the rule the wheel stopped on.
            foreach(ZCSClassifier classifier in ruleSet)
            {
                if(classifier.MatchSet && classifier.ActionEquals(action))
                    classifier.ActionSet=true;
                else
                    classifier.ActionSet=false;
            }
            return action;
        }

        public void ReceiveReward(double reward, int numZCS)
        {
            ClassifierEvaluation(reward, numZCS);
            ruleSet.RefreshAvgParam();
            if (ZCSParameters.rand.NextDouble() < ZCSParameters.Pga)
                GeneticAlgorithm ();
        }

        /// <summary>
        /// Each action-set rule pays a Beta share of its strength into a bucket, and the other
        /// matching rules lose a Tau share. The bucket, discounted by Gamma, is split evenly across
        /// the previous action set, and the current action set splits Beta times the reward. With
        /// Beta 0.2, two rules at 10 and a reward of 100, the bucket is 4, each rule drops to 8 and
        /// then gains 10 to reach 18.
        /// </summary>
        private void ClassifierEvaluation(double reward, int numZCS)
        {
            double bucket = 0;
            int actionSetSize=0, prevActionSetSize=0;
            foreach(ZCSClassifier classifier in ruleSet)
            {
                if (classifier.ActionSet)
                {
                    bucket += ZCSParameters.Beta * classifier.Strength;
                    classifier.Strength *= (1 - ZCSParameters.Beta);
                    actionSetSize++;
                }
                else if (classifier.MatchSet) //ActionSet is subset of MatchSet
                        classifier.Strength *= (1 - ZCSParameters.Tau);

                // The size is counted in this first pass because the second pass clears these
                // flags as it pays them.
                if (classifier.GetPrevActionSet (numZCS))
                    prevActionSetSize++;
            }
            foreach(ZCSClassifier classifier in ruleSet)
            {
                if (classifier.GetPrevActionSet (numZCS))
                {
                    // prevActionSetSize is nonzero here, since this branch runs only for a rule
                    // counted in the first pass.
                    classifier.Strength += ZCSParameters.Gamma * (bucket / prevActionSetSize);
                    classifier.SetPrevActionSet (false, numZCS);
                }
                if (classifier.ActionSet)
                {
                    classifier.Strength += ZCSParameters.Beta * reward / actionSetSize;
                    // Negative rewards could push strength below zero, so it is clamped.
                    if (classifier.Strength < 0)
                        classifier.Strength =0;
                    // Marks the rule to receive the bucket on the next ReceiveReward call.
                    classifier.SetPrevActionSet(true, numZCS);
                }
            }
        }

        public void GeneticAlgorithm()
        {
            ZCSClassifier parent1=null, parent2=null;
            ZCSParameters.InitCrossPoint();
            // Crossover below uses + in both orders so that each parent leads one child; without
            // crossover the children are plain clones.
            ruleSet.SelectParents(ref parent1, ref parent2);

            gaInfo="";
            gaInfo+=parent1.ConditionToBinary()+":"+parent1.ActionToBinary()+";";
            gaInfo+=parent2.ConditionToBinary()+":"+parent2.ActionToBinary()+";";

            ZCSClassifier child1, child2;
            if (ZCSParameters.rand.NextDouble() < ZCSParameters.Pc)
            {
                child1 = parent1 + parent2;
                child2 = parent2 + parent1;
            }
            else
            {
                child1 = (ZCSClassifier)parent1.Clone();
                child2 = (ZCSClassifier)parent2.Clone();
            }

            gaInfo+=child1.ConditionToBinary()+":"+child1.ActionToBinary()+";";
            gaInfo+=child2.ConditionToBinary()+":"+child2.ActionToBinary()+";";

            child1.Mutate();
            child2.Mutate();
            gaInfo+=child1.ConditionToBinary()+":"+child1.ActionToBinary()+";";
            gaInfo+=child2.ConditionToBinary()+":"+child2.ActionToBinary();

            // Children start with their inherited strength scaled by Rsc.
            child1.Strength *= ZCSParameters.Rsc;
            child2.Strength *= ZCSParameters.Rsc;
            // There is one Eliminate call for each child inserted below.
            ruleSet.Eliminate();
            ruleSet.Eliminate();
            ruleSet.Insert(child1);
            ruleSet.Insert(child2);
        }

        /// <summary>
        /// Clearing the previous-action-set flags means the next reward passes no bucket to rules
        /// chosen before the reset.
        /// </summary>
        public void Reset(int numZCS)
        {
            foreach(ZCSClassifier classifier in ruleSet)
                classifier.SetPrevActionSet(false, numZCS);
        }

        public string GetClassifierInfo
        {
            get
            {
                string info="";
                foreach(ZCSClassifier classifier in ruleSet)
                    info += classifier.ToString() + ";";
                return info;
            }
        }

        public string GetGAInfo
        {
            get
            {
                return gaInfo;
            }
        }

        /// <summary>
        /// The match and action sections show the flags left by the last DetermineAction call.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("Rule Set");
            str.AppendLine();
            str.Append(ruleSet.ToString());
            str.AppendLine();
            str.AppendLine("Match Set");
            str.AppendLine();
            foreach(ZCSClassifier classifier in ruleSet)
            {
                if (classifier.MatchSet)
                {
                    str.Append(classifier.ToString());
                    str.AppendLine();
                }
            }
            str.AppendLine();
            str.AppendLine("Action Set");
            str.AppendLine();
            foreach(ZCSClassifier classifier in ruleSet)
            {
                if (classifier.ActionSet)
                {
                    str.Append(classifier.ToString());
                    str.AppendLine();
                }
            }
            return str.ToString();
        }
    }
}
