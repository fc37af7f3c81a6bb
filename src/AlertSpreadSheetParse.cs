/*
 * Turns a JSON spreadsheet export, whose "values" entry is a list of rows of cells, into Alert
 * assets, one per row. Each row's id is matched against reuseAlerts, so an existing asset is
 * refilled in place; otherwise a new Alert instance is created. Fixed columns feed the alert's
 * fields, three groups of four cells become its three products, and cells past the end of a short
 * row read as empty strings.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Text.RegularExpressions;

public static class AlertSpreadSheetParse {
    public static Alert[] Parse(string spreadSheetText, Alert[] reuseAlerts) {
        List<Alert> alerts = new List<Alert>();
        List<object> rows = (Json.Deserialize(spreadSheetText) as Dictionary<string, object>)["values"] as List<object>;

        Debug.Log(spreadSheetText);
        for(int j = 0, length = rows.Count; j < length; j++) {
            List<object> row = rows[j] as List<object>;

            Product[] products = new Product[] {
                ParseProduct(1, row.GetOr(9), row.GetOr(10), row.GetOr(11), row.GetOr(12)),
                ParseProduct(2, row.GetOr(13), row.GetOr(14), row.GetOr(15), row.GetOr(16)),
                ParseProduct(3, row.GetOr(17), row.GetOr(18), row.GetOr(19), row.GetOr(20))
            };

            Alert alert = null;
            
            // The first match by id wins, and a row whose id cell is empty or not a number gets id
            // 0.
            int alertID = ToInt(row.GetOr(0));
            for(int i = 0, innerLength = reuseAlerts.Length; i < innerLength; i++) {
                if(reuseAlerts[i].id == alertID) {
                    alert = reuseAlerts[i];
                    break;
                }
            }

            if(alert == null) {
                alert = ScriptableObject.CreateInstance<Alert>();
            }

            // Columns 6 to 8 mark the school sizes, and any non-empty cell counts as true.
            alert.schoolSize = new Alert.SchoolSize {
                small = !string.IsNullOrEmpty((string) row.GetOr(6)),
                medium = !string.IsNullOrEmpty((string) row.GetOr(7)),
                big = !string.IsNullOrEmpty((string) row.GetOr(8))
            };

            alert.id = ToInt(row.GetOr(0));
            alert.situation = (string) row.GetOr(1);
            alert.alertType = (string) row.GetOr(2);
            alert.inappropriate = !string.IsNullOrEmpty((string) row.GetOr(3));
            alert.ambient = (string) row.GetOr(4);
            alert.points = ToInt(row.GetOr(5));
            alert.products = products;
            alert.details = (string) row.GetOr(21);

            // The asset name takes the form "[ambient] situation".
            alert.name = "[" + alert.ambient  + "] " + alert.situation;
            alerts.Add(alert);
        }

        return alerts.ToArray();
    }

    /// <summary>
    /// Missing trailing cells fall back to an empty string, so the string casts and ToInt still
    /// work on short rows.
    /// </summary>
    static object GetOr(this List<object> list, int index) {
        return GetOr(list, index, "");
    }

    static object GetOr(this List<object> list, int index, object defaultValue) {
        if(index >= list.Count) return defaultValue;
        return list[index];
    }

    /// <summary>
    /// Captures the number after a literal "R$ " prefix; cells without that prefix leave the price
    /// at 0.
    /// </summary>
    static Regex rx = new Regex(@"R\$ ([\d.,]+)", RegexOptions.IgnoreCase);
    static Product ParseProduct(int id, object price, object quality, object reputation, object nf) {
        Product product = new Product();

        var priceMatch = rx.Match((string) price);
        Debug.Log("PRICE OBJECT: " + price);
        if(priceMatch.Success) {
            product.price = ToPrice(priceMatch.Groups[1].Value);
        }

        product.id = id;
        product.quality = ToInt(quality);
        product.reputation = ToInt(reputation);
        // nf is true only for the exact text "1".
        product.nf = (string) nf == "1";
        
        return product;
    }
    static int ToPrice(object input) {
        // Drops every dot and comma before parsing, so "1.234,56" becomes 123456 and the cents
        // stay in the value.
        return ToInt(((string) input).Replace(".", "").Replace(",", ""));
    }
    static int ToInt(object input) {
        int value = 0;
        // Empty or non-numeric text yields 0 instead of throwing.
        if(!int.TryParse((string) input, out value)) return 0;
        return value;
    }
}
