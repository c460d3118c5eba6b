namespace Classifier_System
{
    using System;

    /// <summary>
    /// A rule of the strength-based system: a condition with don't-care bits, an action and a
    /// single strength; ZCSParameters supplies the sizes, the probabilities and the random source.
    /// </summary>
    public class ZCSClassifier : ICloneable
    {
        /// <summary>
        /// condition bits (care bits)
        /// </summary>
        ulong condition;

        /// <summary>
        /// wildcard bits (don't care bits)
        /// </summary>
        ulong wildcardMask;

        /// <summary>
        /// action bits
        /// </summary>
        ulong action;

        /// <summary>
        /// Strength of the classifier
        /// </summary>
        double strength;

        /// <summary>
        /// Flags for the classifier rule.
        /// </summary>
        /// <remarks>
        /// This member contains all the different state flags for this classifier rule.
        /// Every bit stands for one state flag in the following sequence
        /// as the following table shows:
        ///  bit  | flag name
        /// ------+-------------------
        ///  0    | MatchSet
        ///  1    | ActionSet
        ///  2    | PrevActionSet User 1
        ///  3    | PrevActionSet User 2
        ///     .        .
        ///     .        .
        /// 21    | PrevActionSet User 20
        /// </remarks>
        int flags;

        public ZCSClassifier()
        {
            // construct random initial condition
            condition = wildcardMask = action = 0x0;

            // The loop walks one bit at a time until index reaches bit CondSize, so it runs
            // exactly CondSize times; with CondSize = 6 it visits 0x1 to 0x20. CondSize must stay
            // below 64, or the shift never yields a matching bit and the loop does not end.
            for (ulong index = 0x1; (index ^ (0x1UL << ZCSParameters.CondSize)) != 0x0; index <<= 1)
            {
                // The condition bit is drawn even where the wildcard bit is later set; matching
                // ignores such bits, so they have no effect.
                if (ZCSParameters.rand.NextDouble() < 0.5)
                    condition |= index;

                // set wildcardMask as well
                if (ZCSParameters.rand.NextDouble() < ZCSParameters.Pwld)
                {
                    wildcardMask |= index;
                }
            }

            // construct random initial action
            for (ulong index = 0x1; (index ^ (0x1UL << ZCSParameters.ActSize)) != 0x0; index <<= 1)
            {
                if (ZCSParameters.rand.NextDouble() < 0.5)
                    action |= index;
            }

            // New random rules all start at the shared initial strength S0.
            strength = ZCSParameters.S0;

            flags = 0;
        }

        /// <summary>
        /// Bits above CondSize or ActSize are masked off, so the constructed rule holds only
        /// in-range bits whatever the caller passes.
        /// </summary>
        public ZCSClassifier(ulong cond, ulong wldmask, ulong act, double str)
        {
            // clean up extra parts
            ulong tmp = 0;

            // All ones shifted left by CondSize, then inverted, keeps the low CondSize bits;
            // CondSize = 6 gives 0x3F.
            tmp = ~(~tmp << ZCSParameters.CondSize);
            condition = cond & tmp;
            wildcardMask = wldmask & tmp;

            tmp = 0;
            tmp = ~(~tmp << ZCSParameters.ActSize);
            action = act & tmp;

            // initialize other parts
            strength = str;
            flags = 0;
        }

        public ulong Action
        {
            get { return action; }
        }

        /// <summary>
        /// The Strength of the classifier.
        /// </summary>
        public double Strength
        {
            get { return strength; }
            set { strength = value; }
        }

        public bool MatchSet
        {
            get { return ((flags & 0x1) == 0x1) ? true : false; }
            // The compound assignment inside the conditional already updates flags; the outer
            // assignment stores the same value again.
            set { flags = value ? flags |= 0x1 : flags &= ~0x1; }
        }

        public bool ActionSet
        {
            get { return ((flags & 0x2) == 0x2) ? true : false; }
            set { flags = value ? flags |= 0x2 : flags &= ~0x2; }
        }

        public bool GetPrevActionSet(int user)
        {
            if ((user < 1) || (user > 20)) throw new System.ArgumentOutOfRangeException();

            // User u maps to bit u + 1, so user 1 is bit 2 and user 20 is bit 21, directly above
            // the MatchSet and ActionSet bits.
            return ((flags & (0x1 << (user + 1))) != 0x0) ? true : false;
        }

        public void SetPrevActionSet(bool value, int user)
        {
            if ((user < 1) || (user > 20)) throw new System.ArgumentOutOfRangeException();

            flags = value ? flags |= (0x1 << (user + 1)) : flags &= ~(0x1 << (user + 1));
        }

        public bool ActionEquals(ulong act)
        {
            return (action == act);
        }

        public bool ConditionMatch(ulong state)
        {
            // Wildcard positions are forced to 1 on both sides, so only the care bits must agree.
            // Example: condition 101, mask 010 matches state 111 and state 101.
            return ((condition | wildcardMask) == (state | wildcardMask));
        }

        public void Mutate()
        {
            // Each condition bit mutates with probability Pm. A wildcard becomes a care bit with a
            // random value, and a care bit either flips its value or becomes a wildcard.
            for (ulong index = 0x1; (index ^ (0x1UL << ZCSParameters.CondSize)) != 0x0; index <<= 1)
            {
                if (ZCSParameters.rand.NextDouble() < ZCSParameters.Pm)
                {
                    // if the wildcard bit is set it becomes zero and if zero it becomes 
                    // randomly 0 or 1
                    if ((wildcardMask & index) != 0x0)
                    {
                        condition ^= (ulong)(ZCSParameters.rand.Next(2)) * index;
                        wildcardMask ^= index;
                    }
                    else
                    {
                        // A care bit always flips here; with an even chance it also becomes a
                        // wildcard, in which case the flipped value is ignored.
                        condition ^= index;
                        wildcardMask ^= (ulong)(ZCSParameters.rand.Next(2)) * index;
                    }
                }
            }
            // Action bits flip independently with probability Pm; the action has no wildcards.
            for (ulong index = 0x1; (index ^ (0x1UL << ZCSParameters.ActSize)) != 0x0; index <<= 1)
                action = (ZCSParameters.rand.NextDouble() < ZCSParameters.Pm) ? action ^ index : action;
        }

        /// <summary>
        /// Rekombines this and <c>parent2</c>
        /// </summary>
        /// <param name="parent2">other parent for rekombination</param>
        /// <remarks>
        /// <para>
        /// This methods builds a new ZCS rule out of two ZCS parent
        /// rules with using one-point cross-over. This means that the
        /// ZCS rules are seperated at a single point (crosspoint)
        /// resulted in a higher part and a lower part. The child
        /// consists of the higher part of this rule and the lower
        /// part of the second parent.
        /// </para>
        /// <para>
        /// The crosspoint lies either within the condition or within
        /// the action of the ZCS rules.
        /// </para>
        /// 	</remarks>
        public ZCSClassifier Rekombine(ZCSClassifier parent2)
        {
            ulong tmpCondition, tmpWildcard, tmpAction;

            if (parent2 == null)
                throw new System.ArgumentNullException();

            // currently we only implemented the case of 
            // crossing within condition and within
            // action. crossing over the border is not 
            // implemented yet.
            if (ZCSParameters.CrossPoint < ZCSParameters.CondSize)
            {

                ulong tmpMask = 0x0;
                // The mask keeps the top CrossPoint condition bits. With CondSize 6 and CrossPoint
                // 2, the shift is 4 and this rule supplies bits 5 and 4. Bits above the condition
                // are masked off again by the constructor.
                tmpMask = ~tmpMask << (ZCSParameters.CondSize - ZCSParameters.CrossPoint);

                tmpCondition = this.condition & tmpMask;
                tmpWildcard = this.wildcardMask & tmpMask;

                tmpCondition |= parent2.condition & ~tmpMask;
                tmpWildcard |= parent2.wildcardMask & ~tmpMask;

                // use Actions from parent 2
                tmpAction = parent2.action;
            }
            else
            {
                tmpCondition = condition;
                tmpWildcard = wildcardMask;

                ulong tmpMask = 0x0;
                // The cut falls in the action. With CondSize 6, ActSize 2 and CrossPoint 7, the
                // shift is 1, so this rule gives the top action bit and parent2 gives the lowest.
                tmpMask = ~tmpMask << (ZCSParameters.CondSize + ZCSParameters.ActSize - ZCSParameters.CrossPoint);

                tmpAction = action & tmpMask;
                tmpAction |= parent2.action & ~tmpMask;
            }

            double tmpStr;

            // The child takes the mean strength of its parents.
            tmpStr = (strength + parent2.Strength) / 2;

            return new ZCSClassifier(tmpCondition, tmpWildcard, tmpAction, tmpStr);
        }

        /// <summary>
        /// The + operator is the same as this.Rekombine(parent2), so the left operand supplies the
        /// higher part of the child.
        /// </summary>
        public static ZCSClassifier operator +(ZCSClassifier parent1, ZCSClassifier parent2)
        {
            if (parent1 == null)
                throw new System.ArgumentNullException();

            return parent1.Rekombine(parent2);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>New ZCS rule</returns>
        /// <remarks>
        /// This methods clones this ZCS rule. The new rule gets the
        /// condition, wildcard mask, action and strength of this rule;
        /// its flags are cleared.
        /// </remarks>
        public object Clone()
        {
            // The constructor sets flags to 0, so a clone is in no match set, action set or
            // previous action set.
            return new ZCSClassifier(condition, wildcardMask, action, strength);
        }

        public override string ToString()
        {
            string str = "";

            for (int i = ZCSParameters.CondSize - 1; i >= 0; i--)
            {
                if (((wildcardMask >> i) & 0x1) == 0x1)
                    str += "#";
                else
                    str += ((condition >> i) & 0x1);
            }
            str += " ";

            for (int i = ZCSParameters.ActSize - 1; i >= 0; i--)
                str += ((action >> i) & 0x1);
            str += " ";

            // The text lists condition, action, strength, then the MatchSet and ActionSet flags.
            str = str + strength + " " + this.MatchSet + " " + this.ActionSet;

            return str;
        }

        public string ConditionToBinary()
        {
            string txt = "";

            for (int i = ZCSParameters.CondSize - 1; i >= 0; i--)
            {
                if (((wildcardMask >> i) & 0x1) == 0x1)
                    txt += "#";
                else
                    txt += ((condition >> i) & 0x1);
            }
            return txt;
        }

        public string ActionToBinary()
        {
            string txt = "";

            for (int i = ZCSParameters.ActSize - 1; i >= 0; i--)
                txt += ((action >> i) & 0x1);
            return txt;
        }
    }
}
