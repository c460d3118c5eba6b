/*
 * Walks a population list by position; the list is held by reference, so changes made to it during
 * a walk show up in Current.
 */
namespace Classifier_System
{
    using System;
    using System.Collections;

    public class XCSEnumerator : IEnumerator
    {
        System.Collections.ArrayList pop;
        /// <summary>
        /// Starts before the first item, so the first MoveNext moves to index 0.
        /// </summary>
        int currIndex = -1;

        public XCSEnumerator(System.Collections.ArrayList population)
        {
            pop = population;
        }

        public bool MoveNext()
        {
            currIndex++;
            return (currIndex < pop.Count);
        }

        public void Reset()
        {
            currIndex = -1;
        }

        public object Current
        {
            get { return pop[currIndex]; }
        }
    }
}
