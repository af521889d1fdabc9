/*
 * Parses the offline store catalogue, a JSON section with an optional promo object and an items
 * array, into read-only model objects. OfflineStoreData walks the items and builds an
 * OfflineStoreItem for each one. Each item builds its billing methods (OfflineStoreBillingMethod
 * holding OfflineStoreItemPrice lists) and any bundle entries. Item construction checks prices
 * across billing methods, drops zero prices and any billing method left with no prices, and throws
 * ArgumentException when the item is left unusable. OfflineStoreData catches those exceptions and
 * leaves the item out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;

namespace Ixtarex.CaptainPlanet
{
    public class OfflinePromoData
    {
        private readonly DateTime endTime;
        private readonly string description;

        public DateTime EndTime => endTime;

        public string Description
        {
            get { return description; }
        }
 
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflinePromoData(DateTime endTime, string description)
        {
            // The Kind is relabelled as Utc without converting the time: the ticks are kept, so a
            // Local 14:00 becomes 14:00 UTC.
            this.endTime = new DateTime(endTime.Ticks, DateTimeKind.Utc);
            this.description = description;
        }
    }

    public class OfflineStoreItemPrice
    {
        private readonly string currency;
        private readonly double price;

        public string Currency => currency;

        public double Price => price;
 
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflineStoreItemPrice(JObject jsonPrice)
        {
            // Value<string> yields null when "currency" is absent, so a price can carry a null
            // currency.
            currency = jsonPrice.Value<string>("currency");

            // the all items need a price defined
            JToken priceValue;
            // The key match is ordinal and case-sensitive, so a key spelled "Price" counts as
            // missing.
            if (!jsonPrice.TryGetValue("price", StringComparison.Ordinal, out priceValue))
            {
                throw new ArgumentException(
                    "SNS Config JSON file has a missing \"price\" under the \"currency\": \"" + currency +
                    "\" price definition");
            }

            price = (double)priceValue;
        }
    }

    public class OfflineStoreBillingMethod
    {
        private readonly string name;
        private readonly string type;
        private readonly List<OfflineStoreItemPrice> itemPrices;
        private readonly List<OfflineStoreItemPrice> replacedPrices;

	    public string Name => name;

        public string Type => type;

        public List<OfflineStoreItemPrice> ItemPrices => itemPrices;

        public List<OfflineStoreItemPrice> ReplacedPrices => replacedPrices;

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflineStoreBillingMethod(JObject jsonBillingMethod)
        {
            name = jsonBillingMethod.Value<string>("name");

            // A sandbox method takes its Type from "env"; for example,
            // {"type":"sandbox","env":"x"} gives Type "x". Any other value of "type" is used as it
            // stands.
            if (jsonBillingMethod.Value<string>("type") == "sandbox")
            {
                type = jsonBillingMethod.Value<string>("env");
            }
            else
            {
                type = jsonBillingMethod.Value<string>("type");
            }

            itemPrices = new List<OfflineStoreItemPrice>();
            foreach (var price in jsonBillingMethod.Value<JArray>("price"))
            {
                itemPrices.Add(new OfflineStoreItemPrice((JObject)price));
            }

            JToken replacedPricesArray;
            // ReplacedPrices stays null when "priceReplaced" is absent, and OfflineStoreItem tests
            // for that null.
            if (jsonBillingMethod.TryGetValue(
                "priceReplaced",
                StringComparison.Ordinal,
                out replacedPricesArray))
            {
                replacedPrices = new List<OfflineStoreItemPrice>();
                foreach (var price in (JArray)replacedPricesArray)
                {
                    var priceObject = (JObject)price;
                    // check missing price for a specific currency
                    string currency = priceObject.Value<string>("currency");
                    // Normal prices are built first, so every replaced currency must already have
                    // a normal price. For example, normal USD only plus a replaced EUR throws.
                    var priceCurrencies = itemPrices.FindAll(p => p.Currency == currency);
                    if (priceCurrencies.Count == 0)
                    {
                        throw new ArgumentException("SNS Config JSON file has a missing \"price\" under the " +
                                                    "\"currency\": " + currency + " price definition");
                    }

                    replacedPrices.Add(new OfflineStoreItemPrice(priceObject));
                }
            }
        }
    }

    public class OfflineStoreBundleitem
    {
        private readonly string item;
        private readonly int quantity;
        private readonly int? replacedQuantity;

        public string Item => item;

        public int Quantity => quantity;

        public int? ReplacedQuantity => replacedQuantity;

        public bool HasPromo { get; }
 
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflineStoreBundleitem(JObject jsonBundleItem)
        {
            item = jsonBundleItem.Value<string>("item");
            quantity = jsonBundleItem.Value<int>("quantity");

            JToken replacedQuantityValue;
            if (jsonBundleItem.TryGetValue(
                "quantityReplaced",
                StringComparison.Ordinal,
                out replacedQuantityValue))
            {
                // ReplacedQuantity stays null when "quantityReplaced" is absent.
                replacedQuantity = (int)replacedQuantityValue;
            }

            var promoValue = jsonBundleItem.Value<int>("inPromo");
            // Only the value 1 turns the promo flag on.
            HasPromo = promoValue == 1;
        }
    }

    public class OfflineStoreItem
    {
        private readonly string name;
        private readonly int quantity;
        private readonly int? replacedQuantity;
        private readonly bool hidden;
        private readonly DateTime? promoEndDate;
        private readonly List<string> categories;
        private readonly List<OfflineStoreBillingMethod> billingMethods;
        private readonly List<OfflineStoreBundleitem> bundleItems;
        
        public string Name => name;

        public int Quantity => quantity;

        public int? ReplacedQuantity => replacedQuantity;

        public bool Hidden => hidden;

        public bool HasPromo { get; }

        /// <summary>
        /// False both when "bundleItems" is absent and when it is present but empty.
        /// </summary>
        public bool IsBundle => bundleItems != null && bundleItems.Count > 0;

        public DateTime? PromoEndDate => promoEndDate;

        public List<string> Categories => categories;

        public List<OfflineStoreBillingMethod> BillingMethods => billingMethods;

        public List<OfflineStoreBundleitem> BundleItems => bundleItems;

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflineStoreItem(JObject jsonOfflineItem)
        {
            name = jsonOfflineItem.Value<string>("item");
            quantity = jsonOfflineItem.Value<int>("quantity");

            JToken replacedQuantityValue;
            if (jsonOfflineItem.TryGetValue(
                "quantityReplaced",
                StringComparison.Ordinal,
                out replacedQuantityValue))
            {
                replacedQuantity = (int)replacedQuantityValue;
            }

            var hiddenValue = jsonOfflineItem.Value<int>("hidden");
            // Only the value 1 hides the item.
            hidden = hiddenValue == 1;

            var promoValue = jsonOfflineItem.Value<int>("inPromo");
            HasPromo = promoValue == 1;

            JToken promoEndDateValue;
            // PromoEndDate stays null when "endTime" is absent.
            if (jsonOfflineItem.TryGetValue(
                "endTime",
                StringComparison.Ordinal,
                out promoEndDateValue))
            {
                DateTimePhp promoEndDatePhp;
                DateTimePhp.TryParse((string)promoEndDateValue, out promoEndDatePhp);
                promoEndDate = promoEndDatePhp.ToDateTime();
            }

            categories = new List<string>();
            foreach (var category in jsonOfflineItem.Value<JArray>("category"))
            {
                categories.Add((string)category);
            }

            billingMethods = new List<OfflineStoreBillingMethod>();
            foreach (var platform in jsonOfflineItem.Value<JArray>("platform"))
            {
                billingMethods.Add(new OfflineStoreBillingMethod((JObject)platform));
            }

            JToken bundleItemsArray;
            if (jsonOfflineItem.TryGetValue(
                "bundleItems",
                StringComparison.Ordinal,
                out bundleItemsArray))
            {
                bundleItems = new List<OfflineStoreBundleitem>();
                foreach (var bundleItem in (JArray)bundleItemsArray)
                {
                    bundleItems.Add(new OfflineStoreBundleitem((JObject)bundleItem));
                }
            }
            
            // check for missing prices in billing methods
            if (bundleItems != null)
            {
                // This is the first method's own ItemPrices list, so it still contains zero-priced
                // entries here; zeros are removed only further down. With an empty "platform"
                // array, [0] throws ArgumentOutOfRangeException, which is an ArgumentException, so
                // OfflineStoreData drops the item.
                var bundleItemsPrices = billingMethods[0].ItemPrices;
                foreach (var billingMethod in billingMethods)
                {
                    foreach (var price in billingMethod.ItemPrices)
                    {
                        // Every nonzero price must share a currency with the reference list. For
                        // example, if the first method has USD and EUR and another method has JPY
                        // 120, the item throws.
                        if (!price.Price.Equals(0F))
                        {
                            // check if a bundle item has a price
                            var currency = price.Currency;
                            var prices = bundleItemsPrices.FindAll(p => p.Currency == currency);
                            if (prices.Count == 0)
                            {
                                // delete the whole item
                                var itemName = jsonOfflineItem.Value<string>("item");
                                var msgErrorPrice = "Bundle Item" + itemName + " has a mising price under currency " +
                                                    currency + "price own item.";
                                throw new ArgumentException(msgErrorPrice);
                            }
                        }

                        // check a replaced price if the bundle items has
                        if (price.Price.Equals(0F) ||
                            (replacedQuantity == null && HasPromo) ||
                            (replacedQuantity == null && billingMethod.ReplacedPrices == null))
                        {
                            continue;
                        }
                        
                        var checkedReplacedPrices = billingMethod.ReplacedPrices;
                        if (checkedReplacedPrices == null)
                        {
                            continue;
                        }

                        foreach (var replacedPrice in checkedReplacedPrices)
                        {
                            var currency = replacedPrice.Currency;

                            // check if a replaced price exists for the bundle item
                            var prices = bundleItemsPrices.FindAll(p => p.Currency == currency);
                            if (prices.Count == 0)
                            {
                                // delete the whole item
                                var itemName = jsonOfflineItem.Value<string>("item");
                                var msgErrorPrice = "Bundle Item" + itemName + " has a mising price under currency " +
                                                    currency + "price own item.";
                                throw new ArgumentException(msgErrorPrice);
                            }
                        }
                    }

                    if (billingMethod.ReplacedPrices == null)
                    {
                        continue;
                    }

                    var invalidReplacedPrices = new List<OfflineStoreItemPrice>();
                    var replacedPrices = billingMethod.ReplacedPrices;
                    // remove the replacedPrices that does not exists
                    foreach (var replacedPrice in replacedPrices)
                    {
                        var currency = replacedPrice.Currency;

                        // check if a price exists for replaced price
                        var prices = bundleItemsPrices.FindAll(p => p.Currency == currency);

                        if (prices.Count > 0)
                        {
                            continue;
                        }

                        invalidReplacedPrices.Add(replacedPrice);
                    }

                    foreach (var price in invalidReplacedPrices)
                    {
                        replacedPrices.Remove(price);
                    }
                    
                    // delete de whole item
                    if (invalidReplacedPrices.Count > 0 && replacedPrices.Count == 0)
                    {
                        var itemName2 = jsonOfflineItem.Value<string>("item");
                        var msgErrorPrice2 = "Bundle Item " + itemName2 + " has a mising price under currency " +
                                             " price own item." + bundleItems.Count;
                        throw new ArgumentException(msgErrorPrice2);
                    }
                }
            }
            
            // remove de invalid prices for each billing method
            foreach (var billingMethod in billingMethods)
            {
                var invalidNormalPrices = new List<OfflineStoreItemPrice>();
                foreach (var price in billingMethod.ItemPrices)
                {
                    // removing normal price at 0
                    if (price.Price.Equals(0F))
                    {
                        invalidNormalPrices.Add(price);
                    }
                }

                foreach (var price in invalidNormalPrices)
                {
                    billingMethod.ItemPrices.Remove(price);
                }
            }
            
            // remove costs for items without normal and replaced costs
            var invalidBillingMethods = new List<OfflineStoreBillingMethod>();
            // A method with no normal prices left is marked for removal. Its replaced prices are
            // filtered to the nonzero ones, but the method itself is still removed below.
            foreach (var billingMethod in billingMethods)
            {
                if (billingMethod.ItemPrices.Count > 0)
                {
                    continue;
                }
                
                invalidBillingMethods.Add(billingMethod);
                
                if (billingMethod.ReplacedPrices == null)
                {
                    continue;
                }
    
                // remove replaced cost that does not have normal cost too
                var validReplacedPrices = new List<OfflineStoreItemPrice>();
                foreach (var price in billingMethod.ReplacedPrices)
                {
                    if (!price.Price.Equals(0F))
                    {
                        validReplacedPrices.Add(price);
                    }
                }

                billingMethod.ReplacedPrices.Clear();
                foreach (var price in validReplacedPrices)
                {
                    billingMethod.ReplacedPrices.Add(price);
                }
            }
            
            // remove all invalid billing methods
            foreach (var billingMethod in invalidBillingMethods)
            {
                billingMethods.Remove(billingMethod);
            }

            // For example, a single platform whose only price is 0 loses that price, then loses
            // the method, and the item throws here.
            if (billingMethods.Count == 0)
            {
                var itemName = jsonOfflineItem.Value<string>("item");
                var msgErrorPrice = "Item" + itemName + " has a no prices: Normal Prices " + "and Replaced Prices";
                throw new ArgumentException(msgErrorPrice);
            }
        }
    }

    public class OfflineStoreData
    {
        private readonly OfflinePromoData promoData;
        private readonly List<OfflineStoreItem> items;
        
        public OfflinePromoData PromoData => promoData;
        
        public List<OfflineStoreItem> Items => items;

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public OfflineStoreData(JToken offlineStoreJson)
	    {
	        items = new List<OfflineStoreItem>();
	        // A null section gives an empty Items list and a null PromoData.
	        if (offlineStoreJson == null)
	        {
	            return;
	        }

	        // {"promo": {"endTime": "2021-03-31 23:59:59", "description": "..."}, "items": [...]}
	        JToken promo = offlineStoreJson["promo"];
	        if (promo != null)
	        {
	            DateTimePhp promoEndTime;
	            // The promo end time is parsed from its string, and Description is null when the
	            // promo has none.
	            DateTimePhp.TryParse((string)promo["endTime"], out promoEndTime);
	            promoData = new OfflinePromoData(promoEndTime.ToDateTime(), (string)promo["description"]);
	        }

	        JToken jsonItems = offlineStoreJson["items"];
	        if (jsonItems == null)
	        {
	            return;
	        }

	        foreach (JToken item in jsonItems)
	        {
	            // Only ArgumentException and its subclasses are swallowed, so only the failing
	            // item is lost. Other exceptions, such as an InvalidCastException from a
	            // non-object entry, escape the constructor.
	            try
	            {
	                items.Add(new OfflineStoreItem((JObject)item));
	            }
	            catch (ArgumentException)
	            {
	                // An item with a missing or no usable price is left out of the store.
	            }
	        }
	    }
    }
}
