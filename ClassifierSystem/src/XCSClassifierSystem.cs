/*
 * Runs one XCS learning classifier system over an XCSPopulation. DetermineAction masks the input
 * state, builds the match set (covering until enough distinct actions appear), forms a
 * fitness-weighted prediction array, picks an action by explore or exploit, and flags the action
 * set. RecieveReward then updates prediction, error, set size and fitness of the rules flagged as
 * the previous action set for a given user slot, and may run action-set subsumption and the
 * genetic algorithm. The InMatchSet and InActionSet flags on each rule carry state from
 * DetermineAction to RecieveReward, so each reward must follow the action it rewards. In
 * multi-step mode updates lag one step behind the action.
 */
using System;
using System.Collections.Generic;

namespace Classifier_System
{
    public class XCSClassifierSystem
    {
        /// <summary>
        /// Rule population; the match, action and previous action sets are flags on its rules, not
        /// separate lists.
        /// </summary>
        private XCSPopulation ruleSet;
        private double[] predictionArray;
        /// <summary>
        /// True for each action that at least one match-set rule proposes; actions left false are
        /// never chosen by SelectAction.
        /// </summary>
        private bool[] PASet;
        private int systemTime;
        /// <summary>
        /// Reward passed to the previous multi-step call, paid out one call later together with the
        /// discounted best prediction.
        /// </summary>
        private double lastReward;
        /// <summary>
        /// Whether the last SelectAction took the random explore branch.
        /// </summary>
        private bool explored;
        /// <summary>
        /// Trace of the last GA run: parents, children before and after mutation, then the
        /// subsumption outcome, as condition:action pairs separated by semicolons.
        /// </summary>
        public string gaInfo;

        /// <summary>
        /// Joins every rule's ToString, each followed by a semicolon.
        /// </summary>
        public string GetInfo()
        {
            string info = "";
            foreach (XCSClassifier cl in ruleSet)
            {
                info += cl.ToString() + ";";
            }
            return info;
        }

        public bool Explored { get { return explored; } }
        public string GetGAInfo { get { return gaInfo; } }
        public int SystemTime { get { return systemTime; } }
        public string GetClassifierInfo { get { return GetInfo(); } }

        /// <summary>
        /// Both per-action arrays get 2^ActionSize entries, e.g. 4 for ActionSize 2, so every
        /// action value fits as an index; they are sized only here.
        /// </summary>
        public XCSClassifierSystem()
        {
            PASet = new bool[1 << XCSParameters.ActionSize];
            ruleSet = new XCSPopulation();
            predictionArray = new double[1 << XCSParameters.ActionSize];
            explored = false;
            gaInfo = "";
            systemTime = 0;
        }

        // Match Set building

        private void GenerateMatchSet(ulong state)
        {
            // Flags from the previous step are cleared first, so rules that no longer match drop
            // out of both sets.
            foreach (XCSClassifier clf in ruleSet)
            {
                clf.InMatchSet = clf.InActionSet = false;
            }

            bool[] actionsInMS = new bool[1 << XCSParameters.ActionSize];
            for (int i = 0; i < (1 << XCSParameters.ActionSize); i++)
                actionsInMS[i] = false;

            // cnt counts distinct actions among matching rules, not matching rules.
            int cnt = 0;
            foreach (XCSClassifier clf in ruleSet)
            {
                if (clf.ConditionMatch(state))
                {
                    clf.InMatchSet = true;
                    if (!actionsInMS[clf.Action])
                    {
                        actionsInMS[clf.Action] = true;
                        cnt++;
                    }
                }
            }

            // Covering: each Cover call gets the state and the actions already present and returns
            // an action; only a new action raises cnt, and each cover is followed by one
            // DeleteFromPopulation call. With TauMinMatchSetActions 2 and one matched action,
            // covering repeats until a second distinct action appears.
            if (cnt < XCSParameters.TauMinMatchSetActions)
            {
                while (cnt < XCSParameters.TauMinMatchSetActions)
                {
                    ulong replacedActionNo = ruleSet.Cover(state, ref actionsInMS, systemTime);
                    if (!actionsInMS[replacedActionNo])
                    {
                        actionsInMS[replacedActionNo] = true;
                        cnt++;
                    }
                    ruleSet.DeleteFromPopulation();
                }
            }
        }

        // Prediction Array building

        private void GeneratePA()
        {
            // Summed fitness per action, used to normalise the weighted predictions.
            double[] fsum = new double[1 << XCSParameters.ActionSize];

            for (int i = 0; i < (1 << XCSParameters.ActionSize); i++)
            {
                fsum[i] = 0;
                PASet[i] = false;
                predictionArray[i] = 0;
            }

            // Each entry becomes sum(p*F)/sum(F) over match-set rules proposing that action.
            // Example: rules with p=100, F=0.3 and p=40, F=0.1 give (30+4)/0.4 = 85.
            foreach (XCSClassifier cl in ruleSet)
            {
                if (cl.InMatchSet != true)
                    continue;
                if (PASet[cl.Action])
                    predictionArray[cl.Action] += cl.p * cl.F;
                else
                {
                    PASet[cl.Action] = true;
                    predictionArray[cl.Action] = cl.p * cl.F;
                }
                fsum[cl.Action] += cl.F;
            }

            // Actions no rule proposes stay at zero; the zero test also keeps the division from
            // running on an empty sum.
            for (ulong i = 0; i < (ulong)1 << XCSParameters.ActionSize; i++)
                if (fsum[i] != 0)
                    predictionArray[i] /= fsum[i];
        }

        // Action Selection

        private ulong SelectAction(bool singleStep)
        {
            // With probability pExplore an action is drawn uniformly from the proposed actions;
            // otherwise the best prediction wins.
            if (XCSParameters.rand.NextDouble() < XCSParameters.pExplore)
            {
                explored = true;
                int amount = 0;
                for (int act = 0; act < (1 << XCSParameters.ActionSize); act++)
                {
                    if (PASet[act])
                        amount++;
                }
                // action is a position among proposed actions, 0 to amount-1; the second walk
                // counts proposed actions again to map it back to an action number. Example: PASet
                // {F,T,F,T} gives amount 2, and a draw of 1 returns action 3.
                int action = XCSParameters.rand.Next(amount);
                amount = -1;
                for (int act = 0; act < (1 << XCSParameters.ActionSize); act++)
                {
                    if (!PASet[act])
                        continue;
                    amount++;
                    if (amount == action)
                        return (ulong)act;
                }
            }
            else
            {
                explored = false;
                int bestAction = 0;
                // The search starts below every prediction, so only an action that a rule in the
                // match set proposes can win.
                double best = double.MinValue;
                for (int i = 0; i < 1 << XCSParameters.ActionSize; i++)
                {
                    if (!PASet[i])
                        continue;
                    // Strict comparison keeps the lowest action number on ties.
                    if (predictionArray[i] > best)
                    {
                        best = predictionArray[i];
                        bestAction = i;
                    }
                }
                return (ulong)bestAction;
            }
            return 642;
        }

        /// <summary>
        /// Only match-set rules can join the action set; other rules keep the false flag set by
        /// GenerateMatchSet.
        /// </summary>
        private void GenerateActionSet(ulong action)
        {
            foreach (XCSClassifier clf in ruleSet)
            {
                if (!clf.InMatchSet)
                    continue;
                if (clf.ActionMatch(action))
                    clf.InActionSet = true;
                else
                    clf.InActionSet = false;
            }
        }

        /// <summary>
        /// Clears the previous-action-set flag of slot numXCS on every rule, so a following
        /// multi-step reward for that slot updates no rules.
        /// </summary>
        public void Reset(int numXCS)
        {
            foreach (XCSClassifier cl in ruleSet)
            {
                cl.SetPrevActionSet(false, numXCS);
            }
        }

        /// <summary>
        /// Each call advances systemTime, which RunGA compares with rule time stamps. The steps
        /// must run in this order, because each reads the flags or arrays written by the one
        /// before.
        /// </summary>
        public ulong DetermineAction(ulong state, bool singleStep)
        {
            ulong action = 0;
            ulong check = 0;

            systemTime++;
            // Builds a mask of the low ConditionSize bits, e.g. 6 gives 0x3F, so higher state bits
            // cannot affect matching.
            check = ~(~check << XCSParameters.ConditionSize);
            state = state & check;

            GenerateMatchSet(state);
            GeneratePA();
            action = SelectAction(singleStep);
            GenerateActionSet(action);

            return action;
        }

        /// <summary>
        /// The first pass computes each flagged rule's accuracy k and the numerosity-weighted sum
        /// of k; the second moves F toward k*N/sum at rate Beta. Both passes must enumerate rules
        /// in the same order, because k is indexed by position among the rules flagged for this
        /// user.
        /// </summary>
        private void UpdateFitness(int user)
        {
            double tmpSum = 0;
            int i = -1;
            double[] k = new double[ruleSet.Size];
            foreach (XCSClassifier cl in ruleSet)
            {
                if (!cl.GetPrevActionSet(user))
                    continue;
                i++;

                if (cl.Eps < XCSParameters.Eps0)
                    k[i] = 1;
                else
                {
                    // Example: Eps twice Eps0 with Ni 5 and Alfa 0.1 gives 0.1*2^-5 = 0.003125.
                    k[i] = Math.Pow(cl.Eps / XCSParameters.Eps0, (-1) * XCSParameters.Ni);
                    k[i] *= XCSParameters.Alfa;
                }
                tmpSum += k[i] * cl.N;
            }
            i = -1;
            foreach (XCSClassifier cl in ruleSet)
            {
                if (cl.GetPrevActionSet(user))
                {
                    i++;
                    cl.F = cl.F + XCSParameters.Beta * ((k[i] * cl.N / tmpSum) - cl.F);
                }
            }
            // The current action set then becomes the previous one for this slot, which is how the
            // next multi-step reward reaches this step's rules.
            foreach (XCSClassifier cl in ruleSet)
            {
                if (cl.InActionSet)
                    cl.SetPrevActionSet(true, user);
                else
                    cl.SetPrevActionSet(false, user);
            }
        }

        /// <summary>
        /// Updates experience, prediction p, error Eps and set size estimate of each rule in the
        /// previous action set of slot user, toward target P.
        /// </summary>
        private void UpdateSet(double P, int user)
        {
            // Numerosity sum of that action set, the target of every member's ActionSetSize.
            double tmpSum = 0;
            foreach (XCSClassifier cl in ruleSet)
            {
                if (cl.GetPrevActionSet(user))
                    tmpSum += cl.N;
            }
            foreach (XCSClassifier cl in ruleSet)
            {
                if (!cl.GetPrevActionSet(user))
                    continue;
                cl.Experience += 1;
                // While experience is below 1/Beta (5 for Beta 0.2), each value is a plain running
                // mean weighted by 1/Experience; after that the fixed rate Beta applies.
                if (cl.Experience < 1 / XCSParameters.Beta)
                {
                    cl.p = cl.p + (P - cl.p) / cl.Experience;
                    // Error is measured against the prediction just updated above, so swapping
                    // these two lines changes results.
                    cl.Eps = cl.Eps + (Math.Abs(P - cl.p) - cl.Eps) / cl.Experience;
                    cl.ActionSetSize = cl.ActionSetSize + (tmpSum - cl.ActionSetSize) / cl.Experience;
                }
                else
                {
                    cl.p = cl.p + XCSParameters.Beta * (P - cl.p);
                    cl.Eps = cl.Eps + XCSParameters.Beta * (Math.Abs(P - cl.p) - cl.Eps);
                    cl.ActionSetSize = cl.ActionSetSize + XCSParameters.Beta * (tmpSum - cl.ActionSetSize);
                }
            }
            // UpdateFitness also moves the previous-action-set flags to the current action set, so
            // it must run after the updates above.
            UpdateFitness(user);
            if (XCSParameters.ActionSetSubsumption)
                doActionSetSubsumption();
        }

        public void RecieveReward(double reward, int user, bool singleStep)
        {
            if (singleStep)
            {
                // Single step: the action set just chosen is rewarded directly, then its flags are
                // cleared so no later call updates it again.
                double P = reward;

                foreach (XCSClassifier cl in ruleSet)
                {
                    if (cl.InActionSet)
                        cl.SetPrevActionSet(true, user);
                }

                UpdateSet(P, user);
                RunGA(user);

                foreach (XCSClassifier cl in ruleSet)
                {
                    cl.SetPrevActionSet(false, user);
                }
            }
            else
            {
                // Multi-step: the target for the previous step's action set is the reward stored
                // last call plus Gamma times the best current prediction, with unproposed actions
                // counting as zero. Example: stored reward 0, Gamma 0.71, best prediction 100
                // gives P = 71.
                double tmpMax = predictionArray[0];
                foreach (double p in predictionArray)
                {
                    if (p > tmpMax)
                        tmpMax = p;
                }

                double P = lastReward + XCSParameters.Gamma * tmpMax;

                // This reward is only used by the next call.
                lastReward = reward;

                UpdateSet(P, user);
                RunGA(user);
            }
        }

        /// <summary>
        /// Finds the most general subsuming rule in the action set (most wildcard bits by cntbits,
        /// ties settled by a coin flip) and folds into it each action-set rule it is more general
        /// than, adding their numerosity.
        /// </summary>
        private void doActionSetSubsumption()
        {
            XCSClassifier maxGeneral = null;
            foreach (XCSClassifier cl in ruleSet)
            {
                // The search is seeded with the first rule of the action set that could subsume.
                if (!cl.InActionSet || !cl.couldSubsume())
                    continue;
                maxGeneral = cl;
                break;
            }

            foreach (XCSClassifier cl in ruleSet)
            {
                if (!cl.InActionSet)
                    continue;
                if (cl.couldSubsume())
                {
                    ulong generality = cl.cntbits(cl.WildCard);
                    ulong maxGenerality = maxGeneral.cntbits(maxGeneral.WildCard);
                    if ((generality > maxGenerality) ||
                            (generality == maxGenerality && XCSParameters.rand.NextDouble() < 0.5)
                            )
                        maxGeneral = cl;
                }
            }

            // Stays null when no action-set rule could subsume; then nothing is merged.
            if (maxGeneral != null)
            {
                // A copy is walked, because Remove moves the next rule into the removed one's slot.
                foreach (XCSClassifier cl in ruleSet.population.ToArray())
                {
                    if (!cl.InActionSet)
                        continue;
                    if (maxGeneral.isMoreGeneral(cl))
                    {
                        maxGeneral.N += cl.N;
                        ruleSet.population.Remove(cl);
                    }
                }
            }
        }

        private void RunGA(int user)
        {
            double sum = 0;
            double timestampsum = 0;
            foreach (XCSClassifier cl in ruleSet)
            {
                if (cl.GetPrevActionSet(user))
                {
                    sum += cl.N;
                    timestampsum += cl.TimeStamp * cl.N;
                }
            }
            // sum is the numerosity of the previous action set; below 1 that set is empty and the
            // GA does nothing.
            if (sum < 1)
                return;
            // Runs only when the numerosity-weighted mean time stamp is more than TauGa steps old.
            // Example: TauGa 25, mean stamp 10, systemTime 36 gives 36 > 35, so it runs and every
            // stamp in the set becomes 36.
            if (systemTime > XCSParameters.TauGa + timestampsum / sum)
            {
                gaInfo = "";
                foreach (XCSClassifier cl in ruleSet)
                {
                    if (cl.GetPrevActionSet(user))
                        cl.TimeStamp = systemTime;
                }
                XCSClassifier parent1 = null;
                XCSClassifier parent2 = null;
                XCSClassifier child1, child2;
                ruleSet.SelectOffspring(ref parent1,user);
                ruleSet.SelectOffspring(ref parent2,user);

                gaInfo += parent1.ConditionToBinary() + ":" + parent1.ActionToBinary() + ";";
                gaInfo += parent2.ConditionToBinary() + ":" + parent2.ActionToBinary() + ";";

                if (XCSParameters.rand.NextDouble() < XCSParameters.Kappa)
                {
                    // The crossover point is drawn before the parents are combined.
                    XCSParameters.InitCrossPoint();
                    child1 = parent1 + parent2;
                    child2 = parent2 + parent1;
                }
                else
                {
                    child1 = parent1.Clone();
                    child2 = parent2.Clone();
                }

                // Offspring keep a tenth of the fitness the crossover or clone gave them, with
                // numerosity 1 and no experience.
                child1.F *= 0.1;
                child2.F *= 0.1;
                child1.N = child2.N = 1;
                child1.Experience = child2.Experience = 0;

                gaInfo += child1.ConditionToBinary() + ":" + child1.ActionToBinary() + ";";
                gaInfo += child2.ConditionToBinary() + ":" + child2.ActionToBinary() + ";";

                child1.Mutate();
                child2.Mutate();

                gaInfo += child1.ConditionToBinary() + ":" + child1.ActionToBinary() + ";";
                gaInfo += child2.ConditionToBinary() + ":" + child2.ActionToBinary() + ";";

                // With GA subsumption a child subsumed by a parent only raises that parent's
                // numerosity; parent1 is tried before parent2.
                if (XCSParameters.GASubsumption)
                {
                    if (parent1.doesSubsume(child1))
                    {
                        parent1.N += 1;
                        gaInfo += "SP1;";
                    }
                    else if (parent2.doesSubsume(child1))
                    {
                        parent2.N += 1;
                        gaInfo += "SP2;";
                    }
                    else
                    {
                        ruleSet.InsertIntoPopulation(child1);
                        gaInfo += "Inserted!;";
                    }
                    if (parent1.doesSubsume(child2))
                    {
                        parent1.N += 1;
                        gaInfo += "SP1";
                    }
                    else if (parent2.doesSubsume(child2))
                    {
                        parent2.N += 1;
                        gaInfo += "SP2";
                    }
                    else
                    {
                        ruleSet.InsertIntoPopulation(child2);
                        gaInfo += "Inserted!";
                    }
                }
                else
                {
                    ruleSet.InsertIntoPopulation(child1);
                    ruleSet.InsertIntoPopulation(child2);
                }

                // Two deletions follow whether zero, one or two children were inserted.
                ruleSet.DeleteFromPopulation();
                ruleSet.DeleteFromPopulation();
            }
        }
    }
}
