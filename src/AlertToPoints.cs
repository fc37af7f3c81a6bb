/*
 * Scores a set of chosen alerts by scaling the sum of their points by a percent. The percent
 * starts at 100, loses up to 25 when the chosen products fall short of each alert's best option,
 * and loses another 15 when the choice was forced. The index overload only maps product indexes to
 * products before forwarding.
 */
using UnityEngine;

public static class AlertToPoints {
    public static AlertPointsResult ToPoints(Alert[] selectedAlerts, int[] selectedProductsIndex, bool forced = false) {
        System.Collections.Generic.List<Product> selectedProducts = new System.Collections.Generic.List<Product>();

        for(int i = 0; i >= 0 && i < selectedAlerts.Length; i++) {
            selectedProducts.Add(selectedAlerts[i].products[selectedProductsIndex[i]]);
        }

        return ToPoints(selectedAlerts, selectedProducts.ToArray(), forced);
    }

    public static AlertPointsResult ToPoints(Alert[] selectedAlerts, Product[] selectedProducts, bool forced = false) {
        int total = 0;
        float percent = 100f;

        total = SumPointsByAlerts(selectedAlerts);
        percent += GetDecreasePercentByQuality(selectedAlerts, selectedProducts, -25, 0);
        percent += forced? -15: 0;

        // Example: 100 points with a quality ratio of 0.6 gives 90 percent, or 75 when forced, so
        // the result is 75 after rounding down.
        int result = Mathf.FloorToInt(total * (percent / 100f));
        return new AlertPointsResult {
            total = total,
            percent = percent,
            result = result
        };
    }

    static int SumPointsByAlerts(Alert[] selectedAlerts) {
        int total = 0;
        for(int i = 0; i < selectedAlerts.Length; i++) {
            total += selectedAlerts[i].points;
        }
        return total;
    }

        static float GetDecreasePercentByQuality(Alert[] selectedAlerts, Product[] selectedProducts, int min, int max) {
        int bestQuality = 0;
        int playerQuality = 0;
        for(int i = 0, length = selectedProducts.Length; i < length; i++) {
            int maxOptionQuality = 0;
            foreach(var product in selectedAlerts[i].products)
                maxOptionQuality = Mathf.Max(maxOptionQuality, product.quality + product.reputation + (product.nf ? 1 : 0));

            bestQuality += maxOptionQuality;
            playerQuality += selectedProducts[i].quality + selectedProducts[i].reputation + (selectedProducts[i].nf ? 1 : 0);
        }

        // A ratio of 1 costs nothing, and a ratio of 0 costs the full 25 percent.
        return Mathf.Lerp(min, max, (float) playerQuality / (float) bestQuality);
    }
}
