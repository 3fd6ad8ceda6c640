/*
 * Replays a recorded list of player operations on an Engine in order, running each one through
 * SpinnerLogic and recording one line per operation. After Play, Explanation and LastErrorAt
 * describe the last failure.
 */
using System.Collections.Generic;

namespace BT.GameShared
{
    /// <summary>
    /// Replays operations on an engine; an unknown operation or one the engine refuses fails.
    /// </summary>
    public class OperationPlayback
    {
        Engine m_engine;
        List<Operation> m_ops;

        public string Explanation { get; private set; }
        /// <summary>
        /// -1 means no operation has failed.
        /// </summary>
        public long LastErrorAt { get; private set; } = -1;
        public List<string> OperationInfos { get; private set; } = new List<string>();

        public OperationPlayback(Engine engine, List<Operation> ops)
        {
            m_engine = engine;
            m_ops = ops;
        }

        public bool Play(bool stopAtFirstError)
        {
            bool success = true;
            foreach (Operation op in m_ops)
            {
                bool ok = Run(op);
                // Each line reads like "7 Spin ok" or "8 Spin failed".
                OperationInfos.Add(op.id + " " + op.type + (ok ? " ok" : " failed"));
                if (!ok)
                {
                    success = false;
                    LastErrorAt = op.id;
                    Explanation = "Operation " + op.id + " " + op.type + " failed";
                    // Without the stop, later operations still run, and Explanation and
                    // LastErrorAt end up naming the last failure rather than the first.
                    if (stopAtFirstError)
                        break;
                }
            }
            return success;
        }

        bool Run(Operation op)
        {
            switch (op.type)
            {
                case "Spin":
                    // A spin fails only when Spin gives -1, meaning no spins were left.
                    return m_engine.Spinner.Spin() >= 0;
                case "PurchaseDoublerWithCash":
                    return m_engine.Spinner.PurchaseDoublerWithCash();
                case "PurchaseDoublerWithHardCurrency":
                    return m_engine.Spinner.PurchaseDoublerWithHardCurrency();
                default:
                    return false;
            }
        }
    }
}
