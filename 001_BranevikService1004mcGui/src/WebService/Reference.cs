// Web reference to the 1004mc market analysis web service, in the style of a generated SOAP proxy.
// Only the members the wizard calls.
namespace Branevik.Service1004mc.WebService {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://branevik.example/1004mc/")]
    public partial class Service : SoapHttpClientProtocol {

        /// <summary>
        /// Created on the first async call of each operation and reused for later ones; it routes
        /// the completion to the matching On...Completed handler.
        /// </summary>
        private SendOrPostCallback GetMlsDirectoryStatesListingOperationCompleted;

        private SendOrPostCallback GetMlsDirectoryListingOperationCompleted;

        private SendOrPostCallback CreateMarketConditionReportOperationCompleted;

        /// <summary>
        /// Raised at most once per async call; the handler receives the caller's own user state,
        /// never the internal AsyncCall wrapper.
        /// </summary>
        public event GetMlsDirectoryStatesListingCompletedEventHandler GetMlsDirectoryStatesListingCompleted;

        public event GetMlsDirectoryListingCompletedEventHandler GetMlsDirectoryListingCompleted;

        public event CreateMarketConditionReportCompletedEventHandler CreateMarketConditionReportCompleted;

        [SoapDocumentMethod("http://branevik.example/1004mc/GetMlsDirectoryStatesListing", RequestNamespace = "http://branevik.example/1004mc/", ResponseNamespace = "http://branevik.example/1004mc/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GetMlsDirectoryStatesListingResult GetMlsDirectoryStatesListing(string customerId, string passwordHash) {
            // Blocks until the reply arrives. Invoke finds this method's SOAP attributes by the
            // name given and maps the array to its parameters by position, so the order must match
            // the signature. The reply's one return value is results[0].
            object[] results = this.Invoke("GetMlsDirectoryStatesListing", new object[] {
                        customerId,
                        passwordHash});
            return ((GetMlsDirectoryStatesListingResult)(results[0]));
        }

        /// <summary>
        /// Passes null as the user state, and CancelAsync(null) matches every call started this
        /// way, since object.Equals treats two nulls as equal.
        /// </summary>
        public void GetMlsDirectoryStatesListingAsync(string customerId, string passwordHash) {
            this.GetMlsDirectoryStatesListingAsync(customerId, passwordHash, null);
        }

        public void GetMlsDirectoryStatesListingAsync(string customerId, string passwordHash, object userState) {
            if ((this.GetMlsDirectoryStatesListingOperationCompleted == null)) {
                this.GetMlsDirectoryStatesListingOperationCompleted = new SendOrPostCallback(this.OnGetMlsDirectoryStatesListingOperationCompleted);
            }
            // Each call gets a new AsyncCall wrapper, registered before InvokeAsync starts. The
            // base class sees only that wrapper as the call's state, so it is distinct per call
            // even when callers reuse one userState.
            this.InvokeAsync("GetMlsDirectoryStatesListing", new object[] {
                        customerId,
                        passwordHash}, this.GetMlsDirectoryStatesListingOperationCompleted, this.BeginAsyncCall(userState));
        }

        private void OnGetMlsDirectoryStatesListingOperationCompleted(object arg) {
            InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
            // The state the base class hands back is the wrapper passed to InvokeAsync, never the
            // caller's object.
            AsyncCall call = ((AsyncCall)(invokeArgs.UserState));
            // Ending the call removes its wrapper, so a second completion for the same call finds
            // nothing and raises no event.
            if (this.EndAsyncCall(call)) {
                if ((this.GetMlsDirectoryStatesListingCompleted != null)) {
                    // Reports the call as cancelled if either the base class or CancelAsync marked
                    // it. For example, Cancelled false from the reply with call.Cancelled true
                    // gives true. Results is passed even when Error is set; Result then throws
                    // instead of reading it.
                    this.GetMlsDirectoryStatesListingCompleted(this, new GetMlsDirectoryStatesListingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled || call.Cancelled, call.UserState));
                }
            }
        }

        [SoapDocumentMethod("http://branevik.example/1004mc/GetMlsDirectoryListing", RequestNamespace = "http://branevik.example/1004mc/", ResponseNamespace = "http://branevik.example/1004mc/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GetMlsDirectoryListingResult GetMlsDirectoryListing(string customerId, string passwordHash, string state) {
            // Same positional rule: customerId, passwordHash and state, in the order of the
            // parameters.
            object[] results = this.Invoke("GetMlsDirectoryListing", new object[] {
                        customerId,
                        passwordHash,
                        state});
            return ((GetMlsDirectoryListingResult)(results[0]));
        }

        public void GetMlsDirectoryListingAsync(string customerId, string passwordHash, string state) {
            this.GetMlsDirectoryListingAsync(customerId, passwordHash, state, null);
        }

        public void GetMlsDirectoryListingAsync(string customerId, string passwordHash, string state, object userState) {
            if ((this.GetMlsDirectoryListingOperationCompleted == null)) {
                this.GetMlsDirectoryListingOperationCompleted = new SendOrPostCallback(this.OnGetMlsDirectoryListingOperationCompleted);
            }
            this.InvokeAsync("GetMlsDirectoryListing", new object[] {
                        customerId,
                        passwordHash,
                        state}, this.GetMlsDirectoryListingOperationCompleted, this.BeginAsyncCall(userState));
        }

        /// <summary>
        /// Same completion path as the states listing: the wrapper is ended once and the caller's
        /// own state is passed on.
        /// </summary>
        private void OnGetMlsDirectoryListingOperationCompleted(object arg) {
            InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
            AsyncCall call = ((AsyncCall)(invokeArgs.UserState));
            if (this.EndAsyncCall(call)) {
                if ((this.GetMlsDirectoryListingCompleted != null)) {
                    this.GetMlsDirectoryListingCompleted(this, new GetMlsDirectoryListingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled || call.Cancelled, call.UserState));
                }
            }
        }

        [SoapDocumentMethod("http://branevik.example/1004mc/CreateMarketConditionReport", RequestNamespace = "http://branevik.example/1004mc/", ResponseNamespace = "http://branevik.example/1004mc/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CreateMarketConditionReportResult CreateMarketConditionReport(string customerId, string passwordHash, string mlsName, bool countPendingSalesAsSettled, string marketListingsBase64, string condoListingsBase64, string rentalListingsBase64, DateTime marketAnalysisDate) {
            // Eight values are sent by position, so swapping the two listing strings would send
            // each under the other's element name. Moving the bool or the date would put a value
            // of the wrong type under a parameter.
            object[] results = this.Invoke("CreateMarketConditionReport", new object[] {
                        customerId,
                        passwordHash,
                        mlsName,
                        countPendingSalesAsSettled,
                        marketListingsBase64,
                        condoListingsBase64,
                        rentalListingsBase64,
                        marketAnalysisDate});
            return ((CreateMarketConditionReportResult)(results[0]));
        }

        public void CreateMarketConditionReportAsync(string customerId, string passwordHash, string mlsName, bool countPendingSalesAsSettled, string marketListingsBase64, string condoListingsBase64, string rentalListingsBase64, DateTime marketAnalysisDate) {
            // A null state groups this call with every other stateless call for CancelAsync.
            this.CreateMarketConditionReportAsync(customerId, passwordHash, mlsName, countPendingSalesAsSettled, marketListingsBase64, condoListingsBase64, rentalListingsBase64, marketAnalysisDate, null);
        }

        public void CreateMarketConditionReportAsync(string customerId, string passwordHash, string mlsName, bool countPendingSalesAsSettled, string marketListingsBase64, string condoListingsBase64, string rentalListingsBase64, DateTime marketAnalysisDate, object userState) {
            if ((this.CreateMarketConditionReportOperationCompleted == null)) {
                this.CreateMarketConditionReportOperationCompleted = new SendOrPostCallback(this.OnCreateMarketConditionReportOperationCompleted);
            }
            // The wrapper is registered first, so a CancelAsync issued right after this call can
            // already find it.
            this.InvokeAsync("CreateMarketConditionReport", new object[] {
                        customerId,
                        passwordHash,
                        mlsName,
                        countPendingSalesAsSettled,
                        marketListingsBase64,
                        condoListingsBase64,
                        rentalListingsBase64,
                        marketAnalysisDate}, this.CreateMarketConditionReportOperationCompleted, this.BeginAsyncCall(userState));
        }

        private void OnCreateMarketConditionReportOperationCompleted(object arg) {
            InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
            AsyncCall call = ((AsyncCall)(invokeArgs.UserState));
            if (this.EndAsyncCall(call)) {
                if ((this.CreateMarketConditionReportCompleted != null)) {
                    this.CreateMarketConditionReportCompleted(this, new CreateMarketConditionReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled || call.Cancelled, call.UserState));
                }
            }
        }

        /// <summary>
        /// Cancels the pending calls made with this user state. Mono would still hand the answer of
        /// a call cancelled after that answer arrived to the Completed event as not cancelled; each
        /// call's user state is therefore wrapped, so its one Completed event reports it cancelled,
        /// as .NET does.
        /// </summary>
        public new void CancelAsync(object userState) {
            // Matching wrappers are copied under the lock and cancelled outside it, so the lock is
            // not held while the base class cancels.
            List<AsyncCall> calls;
            lock (this.asyncCalls) {
                // object.Equals compares by value for types that override Equals and treats two
                // nulls as equal. Every pending call whose state matches is cancelled, across all
                // three operations.
                calls = this.asyncCalls.FindAll(c => object.Equals(c.UserState, userState));
            }
            foreach (AsyncCall call in calls) {
                // The flag is set before base.CancelAsync, so the completion handler sees it
                // whichever way the completion arrives.
                call.Cancelled = true;
                // The base class knows the call by its wrapper, so the wrapper is passed here, not
                // userState.
                base.CancelAsync(call);
            }
        }

        /// <summary>
        /// Pending async calls of all three operations. BeginAsyncCall, EndAsyncCall and
        /// CancelAsync each lock this list before touching it.
        /// </summary>
        private readonly List<AsyncCall> asyncCalls = new List<AsyncCall>();

        /// <summary>
        /// Identity matters: List.Remove and the base class's cancellation both find a call by this
        /// exact object, and AsyncCall does not override Equals.
        /// </summary>
        private class AsyncCall {
            public object UserState;
            /// <summary>
            /// Set only by CancelAsync and read when the completion event's args are built.
            /// </summary>
            public bool Cancelled;
        }

        private AsyncCall BeginAsyncCall(object userState) {
            AsyncCall call = new AsyncCall { UserState = userState };
            lock (this.asyncCalls) {
                this.asyncCalls.Add(call);
            }
            return call;
        }

        /// <summary>False when the call's Completed event was already raised.</summary>
        private bool EndAsyncCall(AsyncCall call) {
            // Remove returns true for only the first caller with a given wrapper, since the
            // wrapper was added once.
            lock (this.asyncCalls) {
                return this.asyncCalls.Remove(call);
            }
        }
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class LoginResult {
        /// <summary>
        /// XmlSerializer maps public fields to child elements of the same names in the service
        /// namespace, so renaming a field changes what is read from the reply.
        /// </summary>
        public string ErrorMessage;
        public DateTime ExpireDate;
        public int LookupsRemaining;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class GetMlsDirectoryStatesListingResult {
        /// <summary>
        /// Each result type carries this Login block beside its payload; an element missing from
        /// the reply leaves its field null.
        /// </summary>
        public LoginResult Login;
        public string[] MlsStates;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class GetMlsDirectoryListingResult {
        public LoginResult Login;
        public clsMlsDirectoryArrayItem[] MlsDirectory;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsMlsDirectoryArrayItem {
        /// <summary>
        /// These lowercase names are the element names of the reply; renaming them would leave the
        /// fields null after deserialization.
        /// </summary>
        public string state;
        public string mls_full_name;
        public string mls_name;
        public string website;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class CreateMarketConditionReportResult {
        /// <summary>
        /// Each part is a nested element; a part the reply omits stays null, so readers must check
        /// before descending.
        /// </summary>
        public LoginResult Login;
        public clsUrarResultsArray UrarResults;
        public clsMarketResultsArray MarketResults;
        public clsCondoResultsArray CondoResults;
        public clsGraphArrayItem[] Graphs;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsUrarResultsArray {
        public clsUrarDataArray Urar1004_Data;
        public clsExtraCommentsArray Extra_Comments;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsUrarDataArray {
        public clsCountHighLowArray listings;
        public clsCountHighLowArray sales;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsCountHighLowArray {
        /// <summary>
        /// Whole numbers only; a decimal value in one of these elements makes the reply fail to
        /// deserialize.
        /// </summary>
        public int count;
        public int low;
        public int high;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsExtraCommentsArray {
        public string summary_1004mc;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsMarketResultsArray {
        public clsInventoryAnalysisArray InventoryAnalysis;
        public clsMedianSalesArray MedianSales;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsCondoResultsArray {
        public clsInventoryAnalysisArray InventoryAnalysis;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsInventoryAnalysisArray {
        /// <summary>
        /// Condo and market results share this type, so a change to it affects both.
        /// </summary>
        public clsAnalysisArray Months1To3;
        public clsAnalysisArray Months4To6;
        public clsAnalysisArray Months7To12;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsAnalysisArray {
        public int sold;
        public float absorption_rate;
        public int active;
        public float months_of_supply;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsMedianSalesArray {
        public clsMedianSalesArrayItem Months1To3;
        public clsMedianSalesArrayItem Months4To6;
        public clsMedianSalesArrayItem Months7To12;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsMedianSalesArrayItem {
        /// <summary>
        /// list_prices is int while its siblings are float, so a decimal list price in the reply
        /// fails to deserialize.
        /// </summary>
        public float sale_prices;
        public float real_doms;
        public int list_prices;
        public float listing_days;
        public float ratios;
    }

    [Serializable()]
    [XmlType(Namespace = "http://branevik.example/1004mc/")]
    public partial class clsGraphArrayItem {
        public string title;
        public string comments;
        public string chart;
    }

    public delegate void GetMlsDirectoryStatesListingCompletedEventHandler(object sender, GetMlsDirectoryStatesListingCompletedEventArgs e);

    public partial class GetMlsDirectoryStatesListingCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// The raw Invoke results, kept until Result reads element 0 after the error and
        /// cancellation check.
        /// </summary>
        private object[] results;

        internal GetMlsDirectoryStatesListingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public GetMlsDirectoryStatesListingResult Result {
            get {
                // Throws if the call failed or was cancelled, so handlers must check Error and
                // Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((GetMlsDirectoryStatesListingResult)(this.results[0]));
            }
        }
    }

    public delegate void GetMlsDirectoryListingCompletedEventHandler(object sender, GetMlsDirectoryListingCompletedEventArgs e);

    public partial class GetMlsDirectoryListingCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetMlsDirectoryListingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public GetMlsDirectoryListingResult Result {
            get {
                // Same guard as the other results: reading Result on a failed or cancelled call
                // throws.
                this.RaiseExceptionIfNecessary();
                return ((GetMlsDirectoryListingResult)(this.results[0]));
            }
        }
    }

    public delegate void CreateMarketConditionReportCompletedEventHandler(object sender, CreateMarketConditionReportCompletedEventArgs e);

    public partial class CreateMarketConditionReportCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal CreateMarketConditionReportCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public CreateMarketConditionReportResult Result {
            get {
                // Same guard: check Error and Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((CreateMarketConditionReportResult)(this.results[0]));
            }
        }
    }
}
