/*
 * Simulates the stealing feature over a set of simulated players keyed by UID. FindStealTargets
 * offers three targets: random eligible real players, padded with fixed-size placeholders.
 * StealFromTarget applies one chosen target, either removing a shield or taking customers. Public
 * counters record calls, placeholders, hits and customers stolen.
 */
using BT.GameShared;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Simulator
{
    internal class Stealing
    {
        private int stealing_threshold_period_hours = 2;
        private int stealing_lastActive = 120;
        private int stealing_customersMin = 5000;
        private int stealing_customerKing = 20000;
        private int stealing_placeholderCustomersMin = 5000;
        private int stealing_placeholderCustomersMax = 20000;
        private int stealing_stealPercentageOver100k = 30;
        private int stealing_stealPercentageUnder100k = 50;

        /// <summary>
        /// Keyed by UID; if two players share a UID, the later one in the list wins.
        /// </summary>
        private Dictionary<string, SimPlayer> m_players;

        public int Count;
        public int Placeholders;
        public int FirstSteals;
        public int SecondSteals;
        public int RealSteals;
        public int PlaceholderSteals;
        public int ShieldHit;
        public int CustomersHit;

        public long RealCustomersStolen;
        public long PlaceholderCustomersStolen;

        Runner m_runner;

        public Stealing(Runner runner, List<SimPlayer> players)
        {
            m_players=new Dictionary<string, SimPlayer>();

            foreach (var a in players)
            {
                m_players[a.Player.UID] = a;
            }

            m_runner = runner;
        }

        private StealTarget CreateTargetDataFromPlayer(SimPlayer p)
        {
            // Integer percentage: 200000 customers gives 30%, or 60000; exactly 100000 gives 50%,
            // or 50000.
            long customersToSteal = p.Player.Customers > 100000
                ? p.Player.Customers*stealing_stealPercentageOver100k/100
                : p.Player.Customers*stealing_stealPercentageUnder100k/100;

            StealTarget target = new StealTarget
            {
                Customers = customersToSteal,
                King = false,
                Name = string.Empty,
                Placeholder = false,
                Revenge = false,
                Shield = (p.Player.Shields>0),
                Uid = p.Player.UID
            };

            return target;
        }

        private StealTarget CreatePlaceholderTarget()
        {
            // Placeholders always offer the midpoint, (5000 + 20000) / 2 = 12500 customers.
            long c = (stealing_placeholderCustomersMin+stealing_placeholderCustomersMax)/2;

            StealTarget target = new StealTarget
            {
                Customers = c,
                King = false,
                Name = "placeholder",
                Placeholder = true,
                Revenge = false,
                Uid = "placeholder",
                Shield = false
            };

            return target;
        }

        public List<StealTarget> FindStealTargets()
        {
            // Counts calls.
            Count++;

            var validPlayers = new List<SimPlayer>();

            foreach (var x in m_players.Values)
            {
                // The current player and players under 5000 customers are never offered.
                if (x.Player == m_runner.CurrentPlayer.Player)
                    continue;

                if (x.Player.Customers < stealing_customersMin)
                    continue;

                validPlayers.Add(x);
            }

            var res = new List<StealTarget>();

            int i = 0;
            while ((validPlayers.Count>0 && i<3))
            {
                // The int overload excludes the upper bound; removing the pick afterwards keeps
                // the three targets distinct.
                var r = Random.Range(0, validPlayers.Count);

                res.Add(CreateTargetDataFromPlayer(validPlayers[r]));

                validPlayers.RemoveAt(r);

                i++;
            }

            // Pads with placeholders so the result always has exactly three targets.
            while (res.Count<3)
            {
                Placeholders++;
                res.Add(CreatePlaceholderTarget());
            }

            return res;
        }

        public void StealFromTarget(StealTarget stealTarget)
        {
            PlayerData p = null;
            if (!stealTarget.Placeholder)
            {
                p = m_players[stealTarget.Uid].Player;
                if (p==null)
                    Debug.LogWarning("Could not find steal target player "+stealTarget.Uid);

                if (p.Customers<stealTarget.Customers)
                    Debug.LogWarning("Player does not have enough customers to steal "+stealTarget.Uid);

                // A shielded hit only removes one shield and leaves customers untouched.
                if (stealTarget.Shield)
                {
                    if (p.Shields<=0)
                        Debug.LogWarning("Player does not have shield to remove"+stealTarget.Uid);
                    else
                    {
                        p.Shields--;
                        ShieldHit++;
                    }
                }
                else
                {
                    p.Customers -= stealTarget.Customers;
                    RealCustomersStolen += stealTarget.Customers;
                    CustomersHit++;
                }

                // Counted for shielded and unshielded real targets alike.
                RealSteals++;
            }
            else
            {
                PlaceholderSteals++;
                PlaceholderCustomersStolen += stealTarget.Customers;
            }
        }
    }
}
