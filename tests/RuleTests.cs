/*
 * Checks the classifier library's core rules by building ZCS and XCS objects directly. The
 * parameter classes are static and shared, so each test first sets the fields it relies on. Tests
 * that change exploration or subsumption settings rerun the type initializer at the end to restore
 * the first values. Rule state is read from GetClassifierInfo, which Rules splits into rules on
 * ';' and into fields on spaces. Private population state is reached through reflection. Seeded
 * MersenneTwister generators make the random steps repeat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Classifier_System;
using Xunit;

namespace LCSTests
{
    /// <summary>
    /// The rules the jobs rest on, through the library's public classes.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ConditionsMatchOnTheirCareBitsOnly()
        {
            ZCSParameters.CondSize = 3;
            XCSParameters.ConditionSize = 3;
            // 1#0: bit 1 is a wildcard.
            ZCSClassifier zcs = new ZCSClassifier(0x4, 0x2, 0, 1);
            XCSClassifier xcs = new XCSClassifier(0x4, 0x2, 0, 1, 0, 1);

            // 0x4 (100) and 0x6 (110) differ only in the wildcard bit, so both match; 0x0 breaks
            // the top bit, and 0x5 (101) and 0x7 (111) break bit 0.
            foreach (ulong state in new ulong[] { 0x4, 0x6 })
            {
                Assert.True(zcs.ConditionMatch(state));
                Assert.True(xcs.ConditionMatch(state));
            }
            foreach (ulong state in new ulong[] { 0x0, 0x5, 0x7 })
            {
                Assert.False(zcs.ConditionMatch(state));
                Assert.False(xcs.ConditionMatch(state));
            }
        }

        [Fact]
        public void OnePointCrossoverCutsWhereCrossPointSays()
        {
            XCSParameters.ConditionSize = 6;
            XCSParameters.ActionSize = 2;
            // parent1 is 111111 with action 11; parent2 is 00000#, its 0x01 mask making the lowest
            // bit a wildcard, with action 00. The cut counts bits from the top of the condition
            // and runs on into the action, eight bits in all.
            XCSClassifier parent1 = new XCSClassifier(0x3F, 0x00, 0x3, 1, 0, 1);
            XCSClassifier parent2 = new XCSClassifier(0x00, 0x01, 0x0, 1, 0, 1);

            // A cut inside the condition: the top two bits from parent1, the rest and the action
            // from parent2.
            XCSParameters.CrossPoint = 2;
            XCSClassifier child = parent1 + parent2;
            // CrossPoint 2 joins "11" from parent1 to "000#" from parent2, giving "11000#".
            Assert.Equal("11000#", child.ConditionToBinary());
            Assert.Equal("00", child.ActionToBinary());

            // A cut inside the action: the condition and the top action bit from parent1.
            XCSParameters.CrossPoint = 7;
            child = parent1 + parent2;
            // CrossPoint 7 is one bit past the six condition bits, so the action takes "1" from
            // parent1 and "0" from parent2, giving "10".
            Assert.Equal("111111", child.ConditionToBinary());
            Assert.Equal("10", child.ActionToBinary());
        }

        /// <summary>
        /// For XCS rules field 1 is the action and field 5 the match-set flag; for ZCS field 2 is
        /// strength, field 3 the match-set flag and field 4 the action-set flag, as the tests below
        /// read them.
        /// </summary>
        static List<string[]> Rules(string info)
        {
            return info.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split(' ')).ToList();
        }

        [Fact]
        public void XcsCoveringGivesTheMatchSetTauMinMatchSetActionsActions()
        {
            XCSParameters.rand = new MersenneTwister(7);
            XCSParameters.ConditionSize = 6;
            XCSParameters.ActionSize = 2;
            XCSParameters.N = 1000;
            XCSParameters.TauMinMatchSetActions = 3;
            // One decision on 0x2A must leave the match set with three distinct actions, as
            // TauMinMatchSetActions asks, out of the four that two action bits allow.
            XCSClassifierSystem xcs = new XCSClassifierSystem();

            xcs.DetermineAction(0x2A, false);

            List<string[]> matchSet = Rules(xcs.GetClassifierInfo).Where(r => r[5] == "True").ToList();
            Assert.Equal(3, matchSet.Select(r => r[1]).Distinct().Count());
        }

        [Fact]
        public void XcsGeneticAlgorithmDrawsItsCrossoverPoint()
        {
            XCSParameters.rand = new MersenneTwister(3);
            XCSParameters.ConditionSize = 6;
            XCSParameters.ActionSize = 1;
            XCSParameters.TauMinMatchSetActions = 2;
            // Because CrossPoint starts at 1, any other value seen later was drawn by the genetic
            // algorithm; 2000 explore steps with reward 0 give it many chances to run.
            XCSParameters.CrossPoint = 1;
            XCSClassifierSystem xcs = new XCSClassifierSystem();

            HashSet<int> points = new HashSet<int>();
            for (ulong state = 0; state < 2000; state++)
            {
                xcs.DetermineAction(state, true);
                xcs.RecieveReward(0, 1, true);
                points.Add(XCSParameters.CrossPoint);
            }
            Assert.True(points.Count > 1);
            // With six condition bits and one action bit, every drawn cut must fall between 1 and
            // 6.
            Assert.All(points, point => Assert.InRange(point, 1, 6));
        }

        [Fact]
        public void XcsExploitsOnlyAnActionThatTheMatchSetProposes()
        {
            XCSParameters.rand = new MersenneTwister(5);
            XCSParameters.ConditionSize = 6;
            XCSParameters.ActionSize = 2;
            XCSParameters.N = 1000;
            XCSParameters.TauMinMatchSetActions = 1;
            // pExplore at 0 makes every decision an exploit.
            XCSParameters.pInit = 0;
            XCSParameters.pExplore = 0;
            XCSClassifierSystem xcs = new XCSClassifierSystem();

            // Every prediction is 0, as is the empty slot of an action no rule proposes.
            for (ulong state = 0; state < 20; state++)
            {
                // The returned action is written as two binary digits, such as 2 as "10", to
                // compare with the action field of a match-set rule.
                string action = Convert.ToString((int)xcs.DetermineAction(state, true), 2).PadLeft(2, '0');
                Assert.Contains(Rules(xcs.GetClassifierInfo), r => r[5] == "True" && r[1] == action);
            }
            // Restores the parameter class's first values for later tests.
            typeof(XCSParameters).TypeInitializer.Invoke(null, null);
        }

        [Fact]
        public void MersenneTwisterBytesTakeAllValues()
        {
            byte[] buffer = new byte[4096];
            // Fills 4096 bytes from seed 1; the top byte value must appear among them.
            new MersenneTwister(1).NextBytes(buffer);
            Assert.Contains((byte)255, buffer);
        }

        [Fact]
        public void SubsumptionNeedsTheSameActionExperienceAccuracyAndMoreGenerality()
        {
            XCSParameters.ConditionSize = 3;
            XCSParameters.TauSub = 20;
            XCSParameters.Eps0 = 10;
            // 1## may subsume 10#, but not 0#1, 1#0 with another action, or itself.
            XCSClassifier general = new XCSClassifier(0x4, 0x3, 1, 1, 5, 1);
            general.Experience = 21;
            Assert.True(general.doesSubsume(new XCSClassifier(0x4, 0x1, 1, 1, 0, 1)));
            Assert.False(general.doesSubsume(new XCSClassifier(0x1, 0x2, 1, 1, 0, 1)));
            Assert.False(general.doesSubsume(new XCSClassifier(0x4, 0x2, 0, 1, 0, 1)));
            Assert.False(general.doesSubsume(new XCSClassifier(0x4, 0x3, 1, 1, 0, 1)));
            // #00 with a hidden 1 under its wildcard covers 000, which 1## does not.
            Assert.False(general.doesSubsume(new XCSClassifier(0x4, 0x4, 1, 1, 0, 1)));

            XCSClassifier specific = new XCSClassifier(0x4, 0x1, 1, 1, 0, 1);
            // Experience equal to TauSub fails, so it must exceed it; then Eps equal to Eps0
            // fails, so the error must be below it.
            general.Experience = 20;
            Assert.False(general.doesSubsume(specific));
            general.Experience = 21;
            general.Eps = 10;
            Assert.False(general.doesSubsume(specific));

            // Action-set subsumption: 1## absorbs both 1#0 and 10#, which follow each other in
            // the population.
            general = new XCSClassifier(0x4, 0x3, 1, 1, 0, 1);
            general.Experience = 21;
            XCSParameters.TauMinMatchSetActions = 1;
            XCSParameters.pExplore = 0;
            XCSParameters.ActionSetSubsumption = true;
            XCSClassifierSystem xcs = new XCSClassifierSystem();
            // The population sits in the private field ruleSet, and its public population
            // ArrayList is filled directly with three rules that all match 0x4 and share action 1.
            object ruleSet = typeof(XCSClassifierSystem).GetField("ruleSet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(xcs);
            ArrayList population = (ArrayList)ruleSet.GetType().GetField("population").GetValue(ruleSet);
            population.AddRange(new[] { general, new XCSClassifier(0x4, 0x2, 1, 1, 0, 1), new XCSClassifier(0x4, 0x1, 1, 1, 0, 1) });
            // The three rules' shared action is enough for TauMinMatchSetActions 1. After the
            // reward, 1## absorbs both others, leaving one rule with numerosity 1 + 1 + 1 = 3.
            xcs.DetermineAction(0x4, true);
            xcs.RecieveReward(1, 1, true);
            Assert.Single(population);
            Assert.Equal(3, general.N);
            typeof(XCSParameters).TypeInitializer.Invoke(null, null);
        }

        static double[] Strengths(ZCSClassifierSystem zcs)
        {
            // Field 2 is read with the current culture, so the parse follows the machine's decimal
            // sign.
            return Rules(zcs.GetClassifierInfo).Select(r => double.Parse(r[2], CultureInfo.CurrentCulture)).ToArray();
        }

        [Fact]
        public void ZcsBucketBrigadeTaxesBidsPaysThePreviousSetAndClampsAtZero()
        {
            ZCSParameters.rand = new MersenneTwister(11);
            ZCSParameters.CondSize = 2;
            ZCSParameters.ActSize = 1;
            ZCSParameters.P = 30;
            ZCSParameters.S0 = 20;
            ZCSParameters.Beta = 0.2;
            ZCSParameters.Tau = 0.1;
            ZCSParameters.Gamma = 0.5;
            ZCSParameters.Pga = 0;
            ZCSParameters.Phi = 0;
            ZCSClassifierSystem zcs = new ZCSClassifierSystem();
            double[] before = Strengths(zcs);

            // First step: no previous set. The action set bids Beta of its strength and shares
            // Beta of the reward; the rest of the match set pays the tax Tau.
            zcs.DetermineAction(0x1);
            List<string[]> rules = Rules(zcs.GetClassifierInfo);
            bool[] actionSet = rules.Select(r => r[4] == "True").ToArray();
            bool[] matchSet = rules.Select(r => r[3] == "True").ToArray();
            int size = actionSet.Count(a => a);
            zcs.ReceiveReward(100, 1);
            double[] after = Strengths(zcs);
            for (int i = 0; i < before.Length; i++)
            {
                // With an action set of 2, a rule at 20 becomes 20 * 0.8 + 0.2 * 100 / 2 = 26, a
                // match-only rule becomes 20 * 0.9 = 18, and every other rule keeps 20; values are
                // compared to nine decimals.
                double expected = actionSet[i] ? before[i] * 0.8 + 0.2 * 100 / size : matchSet[i] ? before[i] * 0.9 : before[i];
                Assert.Equal(expected, after[i], 9);
            }

            // Second step: the new action set's bids, discounted by Gamma, go to the first one;
            // a negative reward that outweighs a strength leaves it at 0.
            zcs.DetermineAction(0x2);
            rules = Rules(zcs.GetClassifierInfo);
            bool[] nextActionSet = rules.Select(r => r[4] == "True").ToArray();
            bool[] nextMatchSet = rules.Select(r => r[3] == "True").ToArray();
            int nextSize = nextActionSet.Count(a => a);
            // The bucket is Beta (0.2) of each new action-set rule's strength after the first
            // step; Gamma halves it, and the first action set splits it evenly by its own size.
            double bucket = Enumerable.Range(0, after.Length).Where(i => nextActionSet[i]).Sum(i => 0.2 * after[i]);
            zcs.ReceiveReward(-1000000, 1);
            double[] last = Strengths(zcs);
            for (int i = 0; i < after.Length; i++)
            {
                double expected = nextActionSet[i] ? after[i] * 0.8 : nextMatchSet[i] ? after[i] * 0.9 : after[i];
                // The payment is added before the clamp, so a rule in both action sets still ends
                // at 0 once the huge negative reward outweighs its strength.
                if (actionSet[i])
                    expected += 0.5 * bucket / size;
                if (nextActionSet[i])
                    expected = 0;
                Assert.Equal(expected, last[i], 9);
            }
        }
    }
}
