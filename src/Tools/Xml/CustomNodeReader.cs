/*
 * Base class for XML readers that each handle one element and hand matching child elements to
 * registered child readers. Read drives a fixed sequence: StartRead, ReadingStarted, ReadRoot,
 * RootRead, then ReadChilds if any child provider is registered, then EndRead, whose result goes
 * to ReadEnded and back to the caller. ReadChilds moves the XmlReader forward and, for each
 * element, picks the first registered IReaderProvider whose enabled checks pass. It borrows a
 * reader from that provider, runs the reader's own Read on a subtree reader, and passes the result
 * on. Providers control reader lifetime through GetReader and ReleaseReader, and the nested base
 * classes supply static, name-matched and context-creating providers.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Tools.Xml
{
	public class CustomNodeReader
    {
        #region Constants for Methods' names
        protected const string _FunctionNameCustomNodeReader = "CustomNodeReader";
        protected const string _FunctionNameRegisterChildReader = "RegisterChildReader";
        protected const string _FunctionNameUnregisterChildReader = "UnregisterChildReader";
        protected const string _FunctionNameUnregisterChildReaders = "UnregisterChildReaders";
        protected const string _FunctionNameCanRead = "CanRead";
        protected const string _FunctionNameFindMatchingRegisteredReader = "FindMatchingRegisteredReader";
        protected const string _FunctionNameRead = "Read";
        protected const string _FunctionNameReadRoot = "ReadRoot";
        protected const string _FunctionNameChildEndRead = "ChildEndRead";
        protected const string _FunctionNameEndRead = "EndRead";
        protected const string _FunctionNameGetAttributeValue = "GetAttributeValue";
        #endregion
        #region Constants for Parameters' names
        protected const string _ParameterNameReaderProvider = "readerProvider";
        protected const string _ParameterNameMyName = "myName";
        protected const string _ParameterNameXmlReader = "xmlReader";
        protected const string _ParameterNameChildEndReadData = "childEndReadData";
        protected const string _ParameterNameAttributeName = "attributeName";
        #endregion
        #region Constants for Errors' messages
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgCanNotRegisterReaderWhileReading = "{0}-{1} : can't register a reader while reading.";
        protected const string _ErrorMsgReaderProviderAlreadyRegistered = "{0}-{1} : this ReaderProvider is already registered : \"{2}\".";
        protected const string _ErrorMsgCanNotUnregisterReaderWhileReading = "{0}-{1} : can't unregister a reader while loading.";
        protected const string _ErrorMsgCanNotUnregisterUnregisteredReader = "{0}-{1} : can't unregister the not registered reader : \"{2}\".";
        protected const string _ErrorMsgNodeNameNullOrEmptyWithCheckAsked = "{0}-{1} : this ReaderProvider node name can't be null or empty when MustCheckNodeName return true : \"{2}\"."; 
		protected const string _ErrorMsgProvidedReaderIsNull = "{0}-{1} : the loader from this ReaderProvider can't be null : \"{2}\".";
        #endregion
        #region Attributes
        private readonly string readerName = string.Empty;
        /// <summary>
        /// Scratch matcher shared by the registration methods: each one sets MyReaderProvider and
        /// then searches, so that pair must not interleave with another registration call on the
        /// same instance.
        /// </summary>
        protected readonly ReaderProviderMatcher readerProviderMatcher = new ReaderProviderMatcher();
        /// <summary>
        /// Set only while Read runs and null otherwise; NodeType and NodeName tolerate null, but
        /// GetAttributeValue and the matching code dereference it.
        /// </summary>
        private XmlReader providedXmlReader = null;
        /// <summary>
        /// Registration order is matching order, and FindMatchingRegisteredReader stops at the
        /// first provider that passes.
        /// </summary>
        private readonly List<ReaderData> registeredReaderDatas = new List<ReaderData>();
        private bool hasChilds = false;
        /// <summary>
        /// Set when Read starts and cleared when it returns normally; an exception from inside Read
        /// leaves it true.
        /// </summary>
        private bool isReading = false;
        #endregion
        #region Constructors
        public CustomNodeReader(string myName)
        {
            this.readerName = myName;
        }
        #endregion
        #region Properties
        public virtual string Name
        {
            get { return this.readerName; }
        }
        #endregion
        #region Public Methods
        public virtual void Initialize()
        {
        }
        public virtual void Release()
        {
        }
        #endregion
        #region Child readers registration
        #region Methods
        /// <summary>
        /// Registers the provider with no end-read delegate.
        /// </summary>
        public void RegisterChildReader(IReaderProvider readerProvider)
        {
            RegisterChildReader(readerProvider, null);
        }

        /// <summary>
        /// Providers are compared by reference, so registering the same instance again is ignored
        /// and keeps its first delegate. Setting HasChilds makes Read call ReadChilds.
        /// </summary>
        public void RegisterChildReader(IReaderProvider readerProvider, EndReadDataProcessorDelegate endReadDataProcessorDelegate)
        {
            readerProviderMatcher.MyReaderProvider = readerProvider;
            bool hasFound = this.registeredReaderDatas.Exists(readerProviderMatcher.ReaderDataMatches);
            if (!hasFound)
            {
                this.registeredReaderDatas.Add(new ReaderData(readerProvider, endReadDataProcessorDelegate));
                this.HasChilds = true;
            }
        }

        /// <summary>
        /// An unregistered provider is ignored silently; HasChilds is cleared when the last
        /// registration goes, so Read then skips ReadChilds.
        /// </summary>
        public void UnregisterChildReader(IReaderProvider readerProvider)
        {
            readerProviderMatcher.MyReaderProvider = readerProvider;
            ReaderData readerData = this.registeredReaderDatas.Find(readerProviderMatcher.ReaderDataMatches);
            if (readerData != null)
            {
                this.registeredReaderDatas.Remove(readerData);
                if (this.registeredReaderDatas.Count <= 0)
                {
                    this.hasChilds = false;
                }
            }
        }

        public void UnregisterChildReaders()
        {
            this.registeredReaderDatas.Clear();
            this.hasChilds = false;
        }

        /// <summary>
        /// Checks registrations in order and returns the first whose enabled tests all pass, or
        /// null. Each test runs only while the earlier ones have passed: an XML declaration node
        /// needs CanHandleXmlDeclarationNode, MustCheckNodeName needs NodeName equal to the current
        /// name, and MustCheckWithCanLoad needs a borrowed reader's CanRead to return true. For
        /// example, a provider with MustCheckNodeName and NodeName "item" matches &lt;item&gt; but
        /// not &lt;items&gt;, and its CanRead test is then skipped.
        /// </summary>
        protected ReaderData FindMatchingRegisteredReader()
        {
            ReaderData matchingRegisteredReader = null;
            string nodeName = NodeName;
            foreach (ReaderData currentReaderData in this.registeredReaderDatas)
            {
                bool nodeCanLoad = true;
                bool hasComparedSomething = false;
                if (ProvidedXmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    hasComparedSomething = true;
                    nodeCanLoad &= currentReaderData.readerProvider.CanHandleXmlDeclarationNode();
                }
                if (currentReaderData.readerProvider.MustCheckNodeName && nodeCanLoad)
                {
                    hasComparedSomething = true;
                    string readerProviderNodeName = currentReaderData.readerProvider.NodeName;
                    // Ordinal, case-sensitive comparison of the full name including any prefix; a
                    // null NodeName throws NullReferenceException.
                    nodeCanLoad &= readerProviderNodeName.Equals(nodeName);
                }
                if (currentReaderData.readerProvider.MustCheckWithCanLoad && nodeCanLoad)
                {
                    hasComparedSomething = true;
                    // The reader is borrowed only for the CanRead test and released right away, so
                    // ReadChilds later gets it again through a fresh GetReader.
                    CustomNodeReader readerFromReaderProvider = currentReaderData.readerProvider.GetReader();
                    nodeCanLoad &= readerFromReaderProvider.CanRead(this.ProvidedXmlReader);
                    currentReaderData.readerProvider.ReleaseReader();
                }
                // A provider with no test enabled never matches, even though nodeCanLoad stays
                // true.
                if (hasComparedSomething)
                {
                    if (nodeCanLoad)
                    {
                        matchingRegisteredReader = currentReaderData;
                        break;
                    }
                }
            }
            return matchingRegisteredReader;
        }

        /// <summary>
        /// Returns false in this base class, so a provider whose reader does not override this
        /// never passes a MustCheckWithCanLoad test.
        /// </summary>
        public virtual bool CanRead(XmlReader xmlReader)
        {
            return false;
        }
        #endregion
        #region Properties
        protected bool HasChilds
        {
            get { return this.hasChilds; }
            set { this.hasChilds = value; }
        }
        #endregion
        #endregion
        #region Properties
        protected XmlReader ProvidedXmlReader
        {
            get { return this.providedXmlReader; }
        }
        #endregion
        #region Events
        public event ReadStartedEventHandler ReadingStarted;

        protected virtual void StartRead()
        {
        }
        #endregion
        #region Events
        public event RootReadEventHandler RootRead;

        protected virtual void ReadRoot()
        {
        }
        #endregion
        #region Events
        public event ChildsReadingStartedEventHandler ChildsReadingStarted;
        public event ChildsReadingEndedEventHandler ChildsReadingEnded;

        public event ChildReadingStartedEventHandler ChildReadingStarted;
        public event ChildReadingEndedEventHandler ChildReadingEnded;

        /// <summary>
        /// Advances ProvidedXmlReader one node at a time until Read returns false, which is the end
        /// of whatever reader was handed to Read; for a child reader that is its subtree.
        /// Non-element nodes are stepped over. Unmatched elements are also only stepped over, so
        /// their descendants are visited next and can still match at a deeper level. A matched
        /// element is consumed whole through ReadSubtree.
        /// </summary>
        protected void ReadChilds()
        {
            if (ChildsReadingStarted != null)
            {
                ChildsReadingStarted(this.providedXmlReader);
            }
            bool nextCanBeFound = ProvidedXmlReader.Read();
            while (nextCanBeFound)
            {
                if (NodeType == XmlNodeType.Element)
                {
                    ReaderData matchingRegisteredReader = FindMatchingRegisteredReader();
                    if (matchingRegisteredReader != null)
					{
						// Once the subtree reader is closed, ProvidedXmlReader sits on the child's
						// end tag, or on the element itself if it is empty, so the next Read moves
						// past the whole child.
						using(XmlReader xmlReader = ProvidedXmlReader.ReadSubtree())
						{
							// The first Read puts the subtree reader on the child element, so its
							// ReadState is no longer Initial and the child's Read skips
							// MoveToContent and starts on its own root.
							bool nodeCanBeLoaded = xmlReader.Read();
							if (nodeCanBeLoaded)
							{
								CustomNodeReader readerFromReaderProvider = matchingRegisteredReader.readerProvider.GetReader();
								if(ChildReadingStarted != null)
								{
									ChildReadingStarted(this.providedXmlReader, matchingRegisteredReader.readerProvider);
								}
								// Initialize runs before Read, and both Release and ReleaseReader
								// run in the finally block even if Read throws. The delegate,
								// ChildEndRead and ChildReadingEnded run only when Read succeeds.
								readerFromReaderProvider.Initialize();
								object readData;
								try
								{
									readData = readerFromReaderProvider.Read(xmlReader);
								}
								finally
								{
									readerFromReaderProvider.Release();
									matchingRegisteredReader.readerProvider.ReleaseReader();
								}
								// The result reaches three consumers in a fixed order: the
								// registration's delegate, then the virtual ChildEndRead, then the
								// ChildReadingEnded event.
								if (matchingRegisteredReader.endReadDataProcessorDelegate != null)
								{
									matchingRegisteredReader.endReadDataProcessorDelegate(readData);
								}
								ChildEndRead(matchingRegisteredReader.readerProvider, readData);
								if (this.ChildReadingEnded != null)
								{
									this.ChildReadingEnded(this.providedXmlReader, matchingRegisteredReader.readerProvider, readData);
								}
							}
							xmlReader.Close();
						}
                    }
                }
                nextCanBeFound = ProvidedXmlReader.Read();
            }
            if (ChildsReadingEnded != null)
            {
                ChildsReadingEnded(this.providedXmlReader);
            }
        }

        /// <summary>
        /// Override to collect each child's result; it gets the matching provider and the child
        /// reader's return value.
        /// </summary>
        protected virtual void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
        {
        }
        #endregion
        #region Events
        public event ReadEndedEventHandler ReadEnded;

        protected virtual object EndRead()
        {
            return null;
        }
        #endregion
		#region Read
        /// <summary>
        /// Runs one full read of the current element and returns EndRead's result. For a reader
        /// that has not read yet, MoveToContent skips the XML declaration, whitespace and comments
        /// to the first content node, normally the root element. The overridable steps and the
        /// events then alternate in a fixed order.
        /// </summary>
        public object Read(XmlReader xmlReader)
        {
            this.isReading = true;
            this.providedXmlReader = xmlReader;
            if(ProvidedXmlReader.ReadState == ReadState.Initial)
            {
                ProvidedXmlReader.MoveToContent();
            }
            StartRead();
            if (ReadingStarted != null)
            {
                ReadingStarted(ProvidedXmlReader);
            }
            ReadRoot();
            if (RootRead != null)
            {
                RootRead(ProvidedXmlReader);
            }
            // With no registered children, nothing after ReadRoot moves the reader, so it stays
            // wherever ReadRoot left it.
            if (HasChilds)
            {
                ReadChilds();
            }
            object readData = EndRead();
            if (this.ReadEnded != null)
            {
                ReadEnded(ProvidedXmlReader, readData);
            }
            // Cleared only after ReadEnded has run, so handlers can still inspect
            // ProvidedXmlReader; if anything above throws, both fields keep their reading values.
            this.providedXmlReader = null;
            this.isReading = false;
            return readData;
        }

        protected XmlNodeType NodeType
        {
            get { return _GetNodeType(ProvidedXmlReader); }
        }

        /// <summary>
        /// Null-safe: returns XmlNodeType.None when no reader is present, such as outside Read.
        /// </summary>
        protected static XmlNodeType _GetNodeType(XmlReader xmlReader)
        {
            XmlNodeType nodeType = XmlNodeType.None;
            if (xmlReader != null)
            {
                nodeType = xmlReader.NodeType;
            }
            return nodeType;
        }

        protected string NodeName
        {
            get { return _GetNodeName(this.ProvidedXmlReader); }
        }

        public bool IsReading
        {
            get { return isReading; }
        }

        /// <summary>
        /// Null-safe: returns null when no reader is present, such as outside Read.
        /// </summary>
        protected static string _GetNodeName(XmlReader xmlReader)
        {
            string nodeName = null;
            if (xmlReader != null)
            {
                nodeName = xmlReader.Name;
            }
            return nodeName;
        }

        /// <summary>
        /// A null or empty name returns null without touching the reader, and an absent attribute
        /// also gives null from the indexer. Call it only during Read, because ProvidedXmlReader is
        /// null outside it.
        /// </summary>
        protected string GetAttributeValue(string attributeName)
        {
            string value = null;
            bool isNullOrEmpty = string.IsNullOrEmpty(attributeName);
            if (!isNullOrEmpty)
            {
                value = this.ProvidedXmlReader[attributeName];
            }
            return value;
        }
        #endregion

        #region Reader Provider Matcher Class
        /// <summary>
        /// Adapts a fixed provider into a Predicate for List.Exists and List.Find; the match is by
        /// reference equality on the provider.
        /// </summary>
        protected class ReaderProviderMatcher
        {
            private IReaderProvider readerProvider;
            public IReaderProvider MyReaderProvider
            {
                get { return readerProvider; }
                set { readerProvider = value; }
            }
            #region Methods
            public bool ReaderDataMatches(ReaderData readerData)
            {
                bool match = false;
                if (readerData.readerProvider == MyReaderProvider)
                {
                    match = true;
                }
                return match;
            }
            #endregion
        }
        #endregion
        #region Reader Data Class
        /// <summary>
        /// Pairs a registered provider with an optional delegate that receives each result read
        /// through it.
        /// </summary>
        protected class ReaderData
        {
            public readonly IReaderProvider readerProvider;
            public EndReadDataProcessorDelegate endReadDataProcessorDelegate = null;
            public ReaderData(IReaderProvider myReaderProvider, EndReadDataProcessorDelegate myEndReadDataProcessorDelegate)
            {
                this.readerProvider = myReaderProvider;
                this.endReadDataProcessorDelegate = myEndReadDataProcessorDelegate;
            }
        }
        #endregion

        #region Delegates
        public delegate void ReadStartedEventHandler(XmlReader xmlReader);
        public delegate void RootReadEventHandler(XmlReader xmlReader);
        public delegate void ChildsReadingStartedEventHandler(XmlReader xmlReader);
        public delegate void ChildsReadingEndedEventHandler(XmlReader xmlReader);
        public delegate void ChildReadingStartedEventHandler(XmlReader xmlReader, IReaderProvider readerProvider);
        public delegate void ChildReadingEndedEventHandler(XmlReader xmlReader, IReaderProvider readerProvider, object childEndReadData);
        public delegate void ReadEndedEventHandler(XmlReader xmlReader, object endReadData);
        public delegate void EndReadDataProcessorDelegate(object loadData);
        #endregion
        #region Interfaces
        /// <summary>
        /// Supplies child readers on demand. GetReader and ReleaseReader are called in pairs around
        /// each use, and the flag properties choose which tests FindMatchingRegisteredReader
        /// applies; at least one test must be enabled for the provider to ever match.
        /// </summary>
        public interface IReaderProvider
        {
            CustomNodeReader GetReader();
            void ReleaseReader();
            bool MustCheckNodeName
            {
                get;
            }
            string NodeName
            {
                get;
            }
            bool MustCheckWithCanLoad
            {
                get;
            }
            bool CanHandleXmlDeclarationNode();
        }
		#endregion
		#region Reader Provider Base Class
        /// <summary>
        /// Holds the matching flags for provider subclasses, all false by default.
        /// canHandleXmlDeclarationNode has no property setter, so only subclasses can turn it on
        /// through the protected field.
        /// </summary>
        public abstract class ReaderProviderBase : IReaderProvider
        {
            #region Constants for Methods' names
            protected const string _FunctionNameGetReader = "GetReader";
            protected const string _FunctionNameReleaseReader = "ReleaseReader"; 
		    #endregion
            #region Constants for Errors' messages
            protected const string _ErrorMsgReaderAlreadyGot = "{0}-{1} : GetReader has already been called. Call ReleaseReader before call GetReader again.";
            protected const string _ErrorMsgReaderNotGot = "{0}-{1} : GetReader has not been called. Call GetReader before call ReleaseReader.";
            #endregion
            #region Methods
            public abstract CustomNodeReader GetReader();
            public abstract void ReleaseReader();
            #endregion
            #region Attributes
            protected bool mustCheckNodeName = false;
            private string nodeName;
            protected bool mustCheckWithCanLoad = false;
            protected bool canHandleXmlDeclarationNode = false;
			#endregion
			#region Properties

			public bool MustCheckNodeName
			{
				get { return mustCheckNodeName; }
			    set { mustCheckNodeName = value; }
			}

			public string NodeName
			{
				get { return nodeName; }
			    set { nodeName = value; }
			}
			
			public bool MustCheckWithCanLoad
			{
				get { return mustCheckWithCanLoad; }
                set { mustCheckWithCanLoad = value; }
			} 
		    #endregion
            #region Methods
            public bool CanHandleXmlDeclarationNode()
            {
                return canHandleXmlDeclarationNode;
            } 
		    #endregion
        }
		#endregion
        #region Contextual Reader Provider Base Class
        /// <summary>
        /// Adds a context object, fixed at construction, that subclasses can read through
        /// ReaderContext.
        /// </summary>
        public abstract class ContextualReaderProviderBase<ContextType> : ReaderProviderBase
            where ContextType : class
        {
            private readonly ContextType readerContext = null;
            public ContextualReaderProviderBase(ContextType myReaderContext)
            {
                this.readerContext = myReaderContext;
            }
            public ContextType ReaderContext
            {
                get { return this.readerContext; }
            }
        }
		#endregion
        #region Contextual Dynamic Reader Provider Base Class
        /// <summary>
        /// Creates a reader through CreateReader on the first GetReader and counts outstanding
        /// GetReader calls, so that the last ReleaseReader can drop the reader.
        /// </summary>
        public abstract class ContextualDynamicReaderProviderBase<ContextType> : ReaderProviderBase
            where ContextType : class
        {
            #region Constants for Methods' names
            protected const string _FunctionNameContextualDynamicReaderProviderBase = "ContextualDynamicReaderProviderBase"; 
		    #endregion
            #region Constants for Errors' messages
            protected const string _ErrorMsgReaderNotCreated = "{0}-{1} : reader has not been created.";
            protected const string _ErrorMsgReaderNotDestroyed = "{0}-{1} : warning : reader should have been destroyed before re-create it.";
            protected const string _ErrorMsgMultipleGetCallsNotAllowed = "{0}-{1} : multiple calls to this function are not allowed, call ReleaseReader before.";
            protected const string _ErrorMsgTooManyCallsToRelease = "{0}-{1} : more calls to ReleaseReader than calls to GetReader.";
            protected const string _ErrorMsgNotEnoughCallsToRelease = "{0}-{1} : less calls to ReleaseReader than calls to GetReader."; 
		    #endregion

            #region Attributes
            private CustomNodeReader reader;
            private readonly ContextType readerContext;
            private int getReaderCallsCount = 0;
            private bool allowMultipleGet = false;
            private bool allowPersistentReader = false;
            private bool checkForGetReleaseSynchronization = true;
            #endregion

            protected abstract CustomNodeReader CreateReader();

            #region Constructors
            public ContextualDynamicReaderProviderBase(ContextType myReaderContext)
            {
                this.readerContext = myReaderContext;
            }
            ~ContextualDynamicReaderProviderBase()
            {
            }
            #endregion
            #region Properties
            protected ContextType ReaderContext
            {
                get { return this.readerContext; }
            }

            protected CustomNodeReader Reader
            {
                get { return this.reader; }
                set { this.reader = value; }
            }
            protected bool AllowMultipleGet
            {
                get { return this.allowMultipleGet; }
                set { this.allowMultipleGet = value; }
            }

            protected bool CheckForGetReleaseSynchronization
            {
                get { return this.checkForGetReleaseSynchronization; }
                set { this.checkForGetReleaseSynchronization = value; }
            }

            protected bool AllowPersistentReader
            {
                get { return allowPersistentReader; }
                set { allowPersistentReader = value; }
            }
            #endregion
            #region Methods
            /// <summary>
            /// Example with AllowMultipleGet false: the first call creates a reader and sets the
            /// count to 1, and a second call returns null with the count still 1. With it true, the
            /// second call returns the same reader and the count becomes 2, so two releases are
            /// needed. A call at count 0 always runs CreateReader, replacing any reader kept by
            /// AllowPersistentReader.
            /// </summary>
            public override CustomNodeReader GetReader()
            {
                CustomNodeReader result = null;
                if (getReaderCallsCount == 0)
                {
                    this.reader = CreateReader();
                    result = this.reader;
                    getReaderCallsCount++;
                }
                else if(AllowMultipleGet)
                {
                    result = this.reader;
                    getReaderCallsCount++;
                }
                return result;
            }

            /// <summary>
            /// Releases at count 0 are ignored. When the count reaches 0, DestroyReader runs unless
            /// AllowPersistentReader is set.
            /// </summary>
            public override void ReleaseReader()
            {
                if (getReaderCallsCount > 0)
                {
                    getReaderCallsCount--;
                    if (getReaderCallsCount == 0 && !AllowPersistentReader)
                    {
                        DestroyReader();
                    }
                }
            }

            /// <summary>
            /// Override to free resources held by the reader; the base only drops the reference.
            /// </summary>
            protected virtual void DestroyReader()
            {
                this.reader = null;
            }
            #endregion
        }
        #endregion
        #region Static Reader Provider Class
        /// <summary>
        /// Always hands out the same reader instance and ReleaseReader does nothing, so one object
        /// serves every matched element and keeps any state that Initialize and Release do not
        /// reset. With no matching flags set it never matches, so it needs a subclass or its
        /// setters to enable a test.
        /// </summary>
        public class StaticReaderProvider : ReaderProviderBase
        {
            #region Constants for Methods' names
            protected const string _FunctionNameSetReader = "SetReader";
		    #endregion
            #region Constants for Errors' messages
            protected const string _ErrorMsgCanNotChangeGottenReader = "{0}-{1} : can not change reader while it is used."; 
		    #endregion
            protected CustomNodeReader staticReader;

            public StaticReaderProvider(CustomNodeReader reader)
            {
                SetReader(reader);
            }

            public void SetReader(CustomNodeReader reader)
            {
                staticReader = reader;
            }

            public override CustomNodeReader GetReader()
            {
                return staticReader;
            }

            public override void ReleaseReader()
            {
            }
        }
        #endregion
        #region Static Reader Provider From Name Class
        /// <summary>
        /// Turns on name matching, so the given reader handles elements whose name equals
        /// myNodeName.
        /// </summary>
        public class StaticReaderProviderFromName : StaticReaderProvider
        {
            public StaticReaderProviderFromName(CustomNodeReader myReader, string myNodeName)
                : base(myReader)
            {
                this.NodeName = myNodeName;
                this.MustCheckNodeName = true;
            }
        }
        #endregion
    }
}
