using System;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Holds an object for each league to support easier initialization and looping.
    /// </summary>
    public class LeagueBundle<T>
    {
        public T cup;
        public T xfinity;
        public T truck;
        public T dirt;

        public LeagueBundle()
        {
        }

        /// <summary>
        /// Sets all leagues to the specified value.
        /// </summary>
        /// <param name="val">The value.</param>
        public void SetAllLeagues(T val)
        {
            cup = val;
            xfinity = val;
            truck = val;
            dirt = val;
        }

        /// <summary>
        /// Provides the opportunity to initialize each league.
        /// </summary>
        /// <param name="action">Action that modifies the value and is passed the league.</param>
        public void SetForEachLeague(Func<T, LeagueType, T> action)
        {
            // Each league gets its current value back and its result replaces it, so the callback
            // can update a value in place or swap it for a new one.
            this.cup = action(this.cup, LeagueType.CUP);
            this.xfinity = action(this.xfinity, LeagueType.XFINITY);
            this.truck = action(this.truck, LeagueType.TRUCK);
            this.dirt = action(this.dirt, LeagueType.DIRT);
        }

        /// <summary>
        /// Sets all leagues to the value returned by the function.
        /// </summary>
        /// <param name="constructor">Function that recieves the league as input and returns the value to set.</param>
        public void SetForEachLeague(Func<LeagueType, T> constructor)
        {
            this.cup = constructor(LeagueType.CUP);
            this.xfinity = constructor(LeagueType.XFINITY);
            this.truck = constructor(LeagueType.TRUCK);
            this.dirt = constructor(LeagueType.DIRT);
        }

        /// <summary>
        /// Performs an action on the value for each league in leagues.
        /// </summary>
        /// <param name="action">Action.</param>
        public void DoForAllLeagues(Action<T> action)
        {
            // The wrapper always returns true, so the short-circuit in TestAllLeagues never stops
            // early and every league is visited in cup, xfinity, truck, dirt order.
            this.TestAllLeagues(x => { action(x); return true; });
        }

        /// <summary>
        /// Performs an action on the value for each league in leagues with the league as a second argument.
        /// </summary>
        /// <param name="action">Action.</param>
        public void DoForAllLeagues(Action<T, LeagueType> action)
        {
            action(this.cup, LeagueType.CUP);
            action(this.xfinity, LeagueType.XFINITY);
            action(this.truck, LeagueType.TRUCK);
            action(this.dirt, LeagueType.DIRT);
        }

        /// <summary>
        /// Perform a test on each league in order and return the result.
        /// If any test fails, false will be returned and all following tests will not be performed.
        /// </summary>
        /// <param name="test">Test that returns true for pass, or false for fail.</param>
        public bool TestAllLeagues(Func<T, bool> test)
        {
            // The && operators stop at the first false, so later leagues are never tested. If the
            // test has side effects, they run only up to the first failure.
            return test(this.cup) &&
                test(this.xfinity) &&
                test(this.truck) &&
                test(this.dirt);
        }

        /// <summary>
        /// Gets the highest priority (top to bottom) value in the bundle that passes the test provided, the last value if no earlier value passes.
        /// </summary>
        /// <returns>The value by priority.</returns>
        /// <param name="condition">Condition.</param>
        public T GetByLeaguePriority(Func<T, bool> condition)
        {
            // The condition is never tested against dirt, so dirt is returned whenever the first
            // three fail, even if dirt would also fail the test.
            if (condition(this.cup))
                return this.cup;
            if (condition(this.xfinity))
                return this.xfinity;
            if (condition(this.truck))
                return this.truck;
            return this.dirt;
        }

        /// <summary>
        /// Gets the highest priority (top to bottom) league in the bundle that meets the condition specified.
        /// </summary>
        /// <returns>The league by priority.</returns>
        /// <param name="condition">Condition to be met.</param>
        public LeagueType GetLeagueByPriority(Func<T, bool> condition)
        {
            // Like GetByLeaguePriority, DIRT is the fallback and its value is never tested, so a
            // DIRT result does not mean dirt passed.
            if (condition(this.cup))
                return LeagueType.CUP;
            if (condition(this.xfinity))
                return LeagueType.XFINITY;
            if (condition(this.truck))
                return LeagueType.TRUCK;
            return LeagueType.DIRT;
        }

        /// <summary>
        /// Gets the value by the league provided.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="league">League.</param>
        public T GetByLeague(LeagueType league)
        {
            switch (league)
            {
                case LeagueType.CUP:
                    return this.cup;
                case LeagueType.XFINITY:
                    return this.xfinity;
                case LeagueType.TRUCK:
                    return this.truck;
                case LeagueType.DIRT:
                    return this.dirt;
            }
            // A LeagueType value outside the four cases falls back to the cup value rather than
            // throwing.
            return this.cup;
        }

        /// <summary>
        /// Sets the value of the league specified.
        /// </summary>
        /// <param name="league">League.</param>
        /// <param name="val">Value.</param>
        public void SetByLeague(LeagueType league, T val)
        {
            // A LeagueType value outside the four cases matches no branch, so the call changes
            // nothing and raises no error.
            switch (league)
            {
                case LeagueType.CUP:
                    this.cup = val;
                    break;
                case LeagueType.XFINITY:
                    this.xfinity = val;
                    break;
                case LeagueType.TRUCK:
                    this.truck = val;
                    break;
                case LeagueType.DIRT:
                    this.dirt = val;
                    break;
            }
        }
    }
}
