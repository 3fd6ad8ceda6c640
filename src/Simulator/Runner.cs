/*
 * Drives the stealing simulation. In each round, every player takes one turn: CurrentPlayer is set
 * to that player, a target is picked at random from the list Stealing gives, and Stealing steals
 * from it. The Stealing counters are logged once, at the end.
 */
using BT.GameShared;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// Runs rounds in which each player in turn steals from one of its targets, then logs the
    /// counters.
    /// </summary>
    public class Runner
    {
        /// <summary>
        /// Changed before each player's steal calls; Stealing is given this Runner.
        /// </summary>
        public SimPlayer CurrentPlayer;

        List<SimPlayer> m_players;
        Stealing m_stealing;

        public Runner(List<SimPlayer> players)
        {
            m_players = players;
            m_stealing = new Stealing(this, players);
        }

        public void Run(int rounds)
        {
            for (int round = 0; round < rounds; round++)
            {
                foreach (SimPlayer player in m_players)
                {
                    CurrentPlayer = player;
                    List<StealTarget> targets = m_stealing.FindStealTargets();
                    // Random.Range with int arguments excludes the maximum, so the index runs from
                    // 0 to Count-1, and the list must hold at least one target.
                    m_stealing.StealFromTarget(targets[Random.Range(0, targets.Count)]);
                }
            }

            Debug.Log("Count " + m_stealing.Count + ", Placeholders " + m_stealing.Placeholders
                + ", RealSteals " + m_stealing.RealSteals + ", PlaceholderSteals " + m_stealing.PlaceholderSteals
                + ", ShieldHit " + m_stealing.ShieldHit + ", CustomersHit " + m_stealing.CustomersHit
                + ", RealCustomersStolen " + m_stealing.RealCustomersStolen
                + ", PlaceholderCustomersStolen " + m_stealing.PlaceholderCustomersStolen);
        }
    }
}
