/*
 * Decides at random whether a set of chosen alerts and products succeeds. The success rate has
 * four parts: a bonus that grows with recent failures, how closely the picks follow the alerts'
 * point ranking, how near the products come to the best quality on offer, and a penalty when the
 * products cost more than the money available. The first three overloads only turn ids or product
 * indexes into arrays and forward to the Alert/Product overload, which does the scoring. The
 * static failure counter is shared by every call and feeds into the next rate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public static class AlertSolution {
    /// <summary>
    /// Counts consecutive failed solves across all callers and resets to 0 on a success; after
    /// three in a row the rate is forced to 100.
    /// </summary>
    public static int sequenceOfFailures = 0;

    public static AlertSolutionResult Solve (Alert[] availableAlerts, int[] selectedAlertsID, Product[] selectedProducts, int availableMoney) {
        List<Alert> selectedAlerts = new List<Alert>();

        // Selected alerts come out in the order of availableAlerts, not of selectedAlertsID, and
        // ids not found there are dropped.
        for(int i = 0; i >= 0 && i < availableAlerts.Length; i++) {
            int index = Array.IndexOf(selectedAlertsID, availableAlerts[i].id);

            if(index != -1) {
                selectedAlerts.Add(availableAlerts[i]);
            }
        }
        return Solve(availableAlerts, selectedAlerts.ToArray(), selectedProducts, availableMoney);
    }

    public static AlertSolutionResult Solve(Alert[] availableAlerts, Alert[] selectedAlerts, int[] selectedProductsIndex, int availableMoney) {
        List<Product> selectedProducts = new List<Product>();

        for(int i = 0; i >= 0 && i < selectedAlerts.Length; i++) {
            // selectedProductsIndex[i] picks the product of the i-th selected alert, so both
            // arrays must line up by position.
            selectedProducts.Add(selectedAlerts[i].products[selectedProductsIndex[i]]);
        }

        return Solve(availableAlerts, selectedAlerts, selectedProducts.ToArray(), availableMoney);
    }

    public static AlertSolutionResult Solve (Alert[] availableAlerts, int[] selectedAlertsID, int[] selectedProductsIndex, int availableMoney) {
        List<Alert> selectedAlerts = new List<Alert>();
        List<Product> selectedProducts = new List<Product>();

        for(int i = 0; i >= 0 && i < availableAlerts.Length; i++) {
            int index = Array.IndexOf(selectedAlertsID, availableAlerts[i].id);

            if(index != -1) {
                selectedAlerts.Add(availableAlerts[i]);
                selectedProducts.Add(availableAlerts[i].products[selectedProductsIndex[i]]);
            }
        }
        Debug.Log("");
        return Solve(availableAlerts, selectedAlerts.ToArray(), selectedProducts.ToArray(), availableMoney);
    }

    public static AlertSolutionResult Solve (Alert[] availableAlerts, Alert[] selectedAlerts, Product[] selectedProducts, int availableMoney) {

        float finalRate = 0;

        // Gives 20 with no failures, 30 after one and 40 after two or more, since Mathf.Lerp
        // clamps its fraction to 1.
        float bySequenceRate = GetRateBySequence(20, 40);
        finalRate += bySequenceRate;

        float byPriorityRate = GetRateByPriority(availableAlerts, selectedAlerts, 0, 35);
        finalRate += byPriorityRate;

        float byQualityRate = GetRateByQuality(selectedAlerts, selectedProducts, 0, 25);
        finalRate += byQualityRate;

        float decreaseByPriceRate = GetDecreaseRateByMoney(selectedProducts, availableMoney, -10);
        finalRate += decreaseByPriceRate;
        
        if(sequenceOfFailures >= 3){
            finalRate = 100f;
        }

        float randomValue = UnityEngine.Random.Range(0f, 100f);
        // The solve succeeds when the draw falls below the rate, so a rate of 70 passes about
        // seven draws in ten.
        bool result = randomValue < finalRate;

        if(result) {
            sequenceOfFailures = 0;
        } else {
            sequenceOfFailures++;
        }

        return new AlertSolutionResult {
            rate = finalRate,
            rateBySequence = bySequenceRate,
            rateByQuality = byQualityRate,
            rateByPriority = byPriorityRate,
            decreaseByPrice = decreaseByPriceRate,
            sequenceOfFailures = sequenceOfFailures,
            randomValue = randomValue,
            result = result
        };
    }
    
    static float GetRateBySequence(int min, int max) {
        return Mathf.Lerp(min, max, sequenceOfFailures / 2f);
    }

    static float GetRateByPriority(Alert[] availableAlerts, Alert[] selectedAlerts, int min, int max) {
        // Sorts the caller's availableAlerts array in place, highest points first, so the caller
        // sees the new order afterwards.
        Array.Sort(availableAlerts, (Alert a, Alert b) => b.points - a.points);

        int picksOutsideTop = 0;
        int selectedAlertsLength = selectedAlerts.Length;
        for(int i = 0; i < selectedAlertsLength; i++) {
            // A pick counts as outside the top when its rank is at or beyond the number of picks;
            // with three picks, the top ranks are 0, 1 and 2.
            if(availableAlerts.IndexOfByAlertID(selectedAlerts[i].id) >= selectedAlertsLength) {
                picksOutsideTop++;
            }
        }

        // Example: one of three picks outside the top gives Lerp(0, 35, 2/3), about 23.3.
        return Mathf.Lerp(min, max, (1f - (float) picksOutsideTop / (float) selectedAlertsLength));
    }

    static float GetRateByQuality(Alert[] selectedAlerts, Product[] selectedProducts, int min, int max) {
        int bestQuality = 0;
        int playerQuality = 0;
        for(int i = 0, length = selectedProducts.Length; i < length; i++) {
            int maxOptionQuality = 0;
            // Each alert's best option scores quality plus reputation plus one for nf; picking
            // 2+1+0 where the best is 3+1+1 gives a ratio of 3/5 and a rate of 15.
            foreach(var product in selectedAlerts[i].products)
                maxOptionQuality = Mathf.Max(maxOptionQuality, product.quality + product.reputation + (product.nf ? 1 : 0));

            bestQuality += maxOptionQuality;
            playerQuality += selectedProducts[i].quality + selectedProducts[i].reputation + (selectedProducts[i].nf ? 1 : 0);
        }

        return Mathf.Lerp(min, max, (float) playerQuality / (float) bestQuality);
    }

    static float GetDecreaseRateByMoney(Product[] selectedProducts, int availableMoney, int max) {
        int sumProductPrices = 0;

        for(int i = 0; i < selectedProducts.Length; i++) {
            sumProductPrices += selectedProducts[i].price;
        }

        // Applies a flat -10 when the total price exceeds the money, and no change otherwise.
        return availableMoney < sumProductPrices ? max : 0;
    }
}
