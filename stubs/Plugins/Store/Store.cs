// Stand-in for the billing service behind InAppPurchasesManager. It answers unpaid: a purchase
// never succeeds and it knows no prices. Only a test's own call may make it answer paid. Like a
// real store it answers a while later: one second of unscaled game time after the request.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class BillingService
    {
        public const float AnswerDelay = 1f;
        static readonly List<(string sku, Action<string, bool> answer, float at)> _pending = new List<(string, Action<string, bool>, float)>();
        static bool _answerPaid;

        /// <summary>For tests only: the next answers are paid.</summary>
        public static void AnswerPaidForTest(bool paid) { _answerPaid = paid; }

        /// <summary>Asks for a purchase; the answer (paid or not) comes through the callback later.</summary>
        public static void Purchase(string sku, Action<string, bool> answer)
        {
            if (_pending.Count == 0) Runtime.FrameEnded += Answer;
            _pending.Add((sku, answer, Time.unscaledTime + AnswerDelay));
        }

        /// <summary>No prices are known here: null for every SKU.</summary>
        public static string GetPrice(string sku) { return null; }

        static void Answer()
        {
            foreach (var p in _pending.ToArray())
            {
                if (Time.unscaledTime < p.at) continue;
                _pending.Remove(p);
                p.answer(p.sku, _answerPaid);
            }
            if (_pending.Count == 0) Runtime.FrameEnded -= Answer;
        }
    }
}
