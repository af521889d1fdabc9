/*
 * Plain data holder for one in-app purchase transaction: public mutable fields with no validation
 * or behavior, filled and read by other code.
 */
namespace Ixtarex.CaptainPlanet {
    using System.Runtime.CompilerServices;

    public class IapTransactionInfo {
        public string entryId;
        public string countryCode;
        public string contentCurrencyCode;
        public string contentId;
        public string originalContentId;
        public int purchaseLocation;
        public string storeCertificate;
        public string decryptedStoreCertificate;
        public string encodedStoreCertificate;
        public string storeSignature;
        public string transactionId;
        public int transactionCid;
        public int transactionSku;
        public double pricePaid;
        public double pricePromoPercentage;
        public double quantityPromoPercentage;
        public bool restore;
        public bool subscription;
        public bool redeem;

        /// <summary>
        /// The constructor sets nothing, so strings start null, numbers zero and flags false until
        /// a caller assigns them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IapTransactionInfo() { }
    }
}
