/*
 * Builds one in-app store entry from a single JSON object, copying each known key into a backing
 * field that a getter of the same meaning exposes. All reading happens in the constructor: each
 * key is tested for presence, then converted to a string, bool or int, so an absent key leaves its
 * field at the default (null for strings and nullable numbers, false or 0 otherwise). Bundle
 * contents and, for subscription entries, reward items are turned into BundleItem lists. The
 * billing method string is mapped to a PaymentMethod through IapUtils. Only private setters exist,
 * and the shown code assigns state only while constructing.
 */
namespace Ixtarex.CaptainPlanet
{
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Nullable properties let callers tell a missing key (null) from an explicit false or 0, while
    /// plain bool and int properties cannot tell those apart.
    /// </summary>
    public class IapStoreItem
    {
        public string EntryId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.entryId; } }
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.name; } }
        public bool IsHidden { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isHidden; } }
        /// <summary>
        /// Null when "subscription" is absent; the constructor treats null like false and reads no
        /// reward items then.
        /// </summary>
        public System.Nullable<bool> IsSubscription { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isSubscription; } }
        public string ItemType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.itemType; } }
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.description; } }
        /// <summary>
        /// Sku and Cid stay null when their keys are absent, so 0 is a real value here and not a
        /// sign of absence.
        /// </summary>
        public System.Nullable<int> Sku { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.sku; } }
        public System.Nullable<int> Cid { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.cid; } }
        public string CampaignSpecificId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.campaignSpecificId; } }
        public string Background { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.background; } }
        public string UnderageBackground { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.underageBackground; } }
        public string Icon { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.icon; } }
        public string OfferIcon { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.offerIcon; } }
        public string Price { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PriceISO { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public double PriceValue { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string RegularPrice { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string RegularPriceISO { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public System.Nullable<double> RegularPriceValue { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool HasPricePromotion { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public double ReductionPercent { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public double ComboDiscount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// 0 when "itemAmount" is absent, and ReplacedAmount is then null too because it is read
        /// only inside the same check.
        /// </summary>
        public int Amount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.amount; } }
        public System.Nullable<int> ReplacedAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.replacedAmount; } }
        public int BonusAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public double BonusAmountPercent { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool HasAmountPromotion { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public System.Nullable<int> SubscriptionDuration { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.subscriptionDuration; } }
        public System.Nullable<int> RemainingPurchaseCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.remainingPurchaseCount; } }
        public string PromotionEndTime { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.promotionEndTime; } }
        public bool IsHubPromo { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isHubPromo; } }
        public bool IsFeatured { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isFeatured; } }
        public bool IsLimitationVisible { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isLimitationVisible; } }
        public bool CharacterShopCard { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.characterShopCard; } }
        public bool IsEarlyUnlock { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isEarlyUnlock; } }
        /// <summary>
        /// Null when the position key is absent, which keeps an entry with no given position apart
        /// from one at position 0.
        /// </summary>
        public System.Nullable<int> FeaturedIndex { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.featuredIndex; } }
        public System.Nullable<int> Index { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.index; } }

        public string Badge { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.badge; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.badge = value; } }
        public string ShopType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.shopType; } }
        public bool HasBundleItems { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Holds only "bundleItems" entries whose ItemId is positive; for example three entries
        /// with ItemIds 5, 0 and 12 give a list of two. An absent key yields an empty list, but
        /// every entry present must be a JSON object for the cast in the constructor.
        /// </summary>
        public List<BundleItem> BundleItems { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.bundleItems; } }
        /// <summary>
        /// Empty for non-subscription entries. Unlike BundleItems it keeps every reward entry
        /// without an ItemId filter.
        /// </summary>
        public List<BundleItem> SubscriptionRewards { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.subscriptionRewards; } }
        /// <summary>
        /// Takes the constructor argument, assigned as the constructor's last step.
        /// </summary>
        public bool ForbidPromo { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.forbidPromo; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.forbidPromo = value; } }

        /// <summary>
        /// PaymentMethod.IAP unless "billingMethod" is present.
        /// </summary>
        private PaymentMethod BillingMethod { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.billingMethod; } }

        private readonly string entryId;
        private readonly string name;
        private readonly bool isHidden;
        private readonly System.Nullable<bool> isSubscription;
        private readonly string itemType;
        private readonly string description;
        private readonly System.Nullable<int> sku;
        private readonly System.Nullable<int> cid;
        private readonly string campaignSpecificId;
        private readonly string background;
        private readonly string underageBackground;
        private readonly string icon;
        private readonly string offerIcon;
        private readonly int amount;
        private readonly System.Nullable<int> replacedAmount;
        private readonly System.Nullable<int> subscriptionDuration;
        private readonly System.Nullable<int> remainingPurchaseCount;
        private readonly string promotionEndTime;
        private readonly bool isHubPromo;
        private readonly bool isFeatured;
        private readonly bool isLimitationVisible;
        private readonly bool characterShopCard;
        private readonly bool isEarlyUnlock;
        private readonly System.Nullable<int> featuredIndex;
        private readonly System.Nullable<int> index;
        /// <summary>
        /// Not readonly, unlike most fields, because Badge has a private setter.
        /// </summary>
        private string badge;
        private readonly string shopType;
        private readonly List<BundleItem> bundleItems;
        private readonly List<BundleItem> subscriptionRewards;
        private bool forbidPromo;
        private readonly PaymentMethod billingMethod;

        /// <summary>
        /// Reads fields in source order with no dependence between them, except that rewards depend
        /// on the already parsed subscription flag. A present key holding a value that cannot
        /// convert to the target type makes the cast throw, and the entry is not created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IapStoreItem(JToken itemJson, bool forbidPromo = false)
        {
            // A null token returns before any field is set. Every field then stays at its default,
            // both lists stay null rather than empty, and ForbidPromo stays false whatever
            // argument was passed.
            if (itemJson == null)
            {
                return;
            }
            // The check skips only absent keys; a key present with JSON null passes it. ToString
            // on a JSON string value gives the text without quotes.
            if (itemJson["entryId"] != null)
            {
                this.entryId = itemJson["entryId"].ToString();
            }
            if (itemJson["label"] != null)
            {
                this.name = itemJson["label"].ToString();
            }
            if (itemJson["hidden"] != null)
            {
                // The explicit JToken-to-bool cast expects a value convertible to bool.
                this.isHidden = (bool)(itemJson["hidden"]);
            }
            if (itemJson["subscription"] != null)
            {
                this.isSubscription = (bool)(itemJson["subscription"]);
            }
            if (itemJson["type"] != null)
            {
                this.itemType = itemJson["type"].ToString();
            }
            if (itemJson["description"] != null)
            {
                this.description = itemJson["description"].ToString();
            }
            if (itemJson["sku"] != null)
            {
                // The cast to int expects a numeric value; it is stored into a nullable field, so
                // presence is kept.
                this.sku = (int)(itemJson["sku"]);
            }
            if (itemJson["cid"] != null)
            {
                this.cid = (int)(itemJson["cid"]);
            }
            if (itemJson["campaignSpecificId"] != null)
            {
                this.campaignSpecificId = itemJson["campaignSpecificId"].ToString();
            }
            if (itemJson["background"] != null)
            {
                this.background = itemJson["background"].ToString();
            }
            if (itemJson["underageBackground"] != null)
            {
                this.underageBackground = itemJson["underageBackground"].ToString();
            }
            if (itemJson["icon"] != null)
            {
                this.icon = itemJson["icon"].ToString();
            }
            if (itemJson["offerIcon"] != null)
            {
                this.offerIcon = itemJson["offerIcon"].ToString();
            }
            if (itemJson["itemAmount"] != null)
            {
                this.amount = (int)(itemJson["itemAmount"]);
                // regularItemAmount is read only when itemAmount is present, and it is cast
                // without its own presence check. JSON carrying itemAmount without
                // regularItemAmount leaves ReplacedAmount null, as the nullable cast gives.
                this.replacedAmount = (int?)(itemJson["regularItemAmount"]);
            }
            if (itemJson["subscriptionDuration"] != null)
            {
                this.subscriptionDuration = (int)(itemJson["subscriptionDuration"]);
            }
            if (itemJson["remainingPurchaseCount"] != null)
            {
                this.remainingPurchaseCount = (int)(itemJson["remainingPurchaseCount"]);
            }
            if (itemJson["promotionEndTime"] != null)
            {
                this.promotionEndTime = itemJson["promotionEndTime"].ToString();
            }
            if (itemJson["promoBadge"] != null)
            {
                this.badge = itemJson["promoBadge"].ToString();
            }
            // Both flags start false, so an absent "promoHub" or "featured" key reads as not
            // promoted or not featured.
            this.isHubPromo = false;
            if (itemJson["promoHub"] != null)
            {
                this.isHubPromo = (bool)(itemJson["promoHub"]);
            }
            this.isFeatured = false;
            if (itemJson["featured"] != null)
            {
                this.isFeatured = (bool)(itemJson["featured"]);
            }
            if (itemJson["limitationVisible"] != null)
            {
                this.isLimitationVisible = (bool)(itemJson["limitationVisible"]);
            }
            if (itemJson["characterShopCard"] != null)
            {
                this.characterShopCard = (bool)(itemJson["characterShopCard"]);
            }
            if (itemJson["featuredIndex"] != null)
            {
                this.featuredIndex = (int)(itemJson["featuredIndex"]);
            }
            if (itemJson["index"] != null)
            {
                this.index = (int)(itemJson["index"]);
            }
            if (itemJson["shopType"] != null)
            {
                this.shopType = itemJson["shopType"].ToString();
            }
            // Bundle entries come from "bundleItems"; only those naming an item id are kept.
            this.bundleItems = (from item in (itemJson["bundleItems"] ?? new JArray())
                       select new BundleItem((JObject)item) into bundleItem
                       where bundleItem.ItemId > 0
                       select bundleItem).ToList<BundleItem>();
            // Starts as an empty list so entries that are not subscriptions, or lack
            // "rewardItems", expose an empty list rather than null.
            this.subscriptionRewards = new List<BundleItem>();
            // IAP is the fallback method when the JSON names none.
            PaymentMethod method = PaymentMethod.IAP;
            if (itemJson["billingMethod"] != null)
            {
                // The key's text is handed to IapUtils, and the PaymentMethod it returns is stored
                // unchanged.
                method = IapUtils.ConvertStringToPaymentMethod(itemJson["billingMethod"].ToString());
            }
            this.billingMethod = method;
            // The lifted comparison is true only when the flag was present and true; null or false
            // skips reward parsing.
            if (this.IsSubscription != null && this.IsSubscription == true)
            {
                if (itemJson["rewardItems"] != null)
                {
                    JToken token;
                    // Rewards may arrive as a real JSON array or in another form. A non-array
                    // value is turned to text, passed through NavUtils.ConvertSlashedToSurrounded,
                    // then parsed as an array, and that parse throws if the result is not valid
                    // array JSON.
                    if (itemJson["rewardItems"].Type == JTokenType.Array)
                    {
                        token = itemJson["rewardItems"];
                    }
                    else
                    {
                        token = JArray.Parse(NavUtils.ConvertSlashedToSurrounded(itemJson["rewardItems"].ToString()));
                    }
                    // Each element is cast to JObject and wrapped in a BundleItem, keeping array
                    // order.
                    this.subscriptionRewards = (from item in token
                               select new BundleItem((JObject)item)).ToList<BundleItem>();
                }
            }
            // Set through the private setter after all JSON fields, so the argument overrides
            // nothing read from the JSON.
            this.ForbidPromo = forbidPromo;
        }
    }
}
