using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block for calling a method.
    /// </summary>
    [SequenceBlock("Method", "Action")]
    public class MethodBlock : ActionBlock
    {
        #region Fields

        /// <summary>
        /// Backing fields of ClassName, MethodName and InstanceName. The declaration order differs
        /// from the Order values, which put InstanceName first (1), ClassName second (2) and
        /// MethodName third (3).
        /// </summary>
        ClassField className;
        MethodField methodName;
        InstanceField instanceName;

        /// <summary>
        /// Parameter inputs are held as an enumerable, so their count can follow the resolved
        /// method rather than being fixed. numParametersMethodCalled below holds a parameter count
        /// alongside them.
        /// </summary>
        IEnumerable<Connection> parameterConnections;

        Connection inConnection;
        Connection outConnection;
        /// <summary>
        /// Serves instance data only and cannot run the block. useInstanceConnection decides
        /// whether it is used to supply the instance.
        /// </summary>
        Connection instanceConnection;
        Connection resultConnection;
        /// <summary>
        /// Defines if we use the instance connection, independently or the connection number.
        /// </summary>
        protected bool useInstanceConnection = false;

        /// <summary>
        /// Default values, keyed by string. SetMethodPropertiesFromPropertyGrid is documented to
        /// fill the method parameters from the property grid.
        /// </summary>
        Dictionary<string, object> methodDefaultValues;
        int numParametersMethodCalled;

        /// <summary>
        /// Maps each event-out connection to the connection serving its result. It is created at
        /// declaration, so it is never null, even before Init runs.
        /// </summary>
        Dictionary<Connection, Connection> eventOutResultConn = new Dictionary<Connection, Connection>();
        #endregion

        #region Protected fields

        /// <summary>
        /// Instance on which the method is invoked.
        /// </summary>
        /// <remarks>
        /// For static methods, it is <see cref="Type">type of the class</see> on which the method is defined.
        /// </remarks>
        protected object instance = null;
        /// <summary>
        /// Method to call.
        /// </summary>
        MethodInfo method = null;
        /// <summary>
        /// Type of the class defined in <see cref="ClassName"/>.
        /// </summary>
        protected Type classType = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="MethodBlock"/>.
        /// </summary>
        public MethodBlock()
        {
        }
        #endregion

        #region Init

        /// <summary>
        /// Initializes the block.
        /// </summary>
        public override void Init()
        {
            inConnection = new Connection("In", this, ConnectionType.EventIn);
            outConnection = new Connection("Out", this, ConnectionType.EventOut);
            instanceConnection = new Connection("Instance", this, ConnectionType.Data, typeof(object), true);
            resultConnection = new Connection("Result", this, ConnectionType.Data, typeof(object));
            AddConnection(inConnection);
            AddConnection(outConnection);
            AddConnection(instanceConnection);
            AddConnection(resultConnection);
            SetMethodPropertiesFromPropertyGrid();
        }

        /// <summary>
        /// Resolves the specified method and registers a changed handler for the method block properties.
        /// </summary>
        /// <param name="context">Context to use for resolving the class and method name.</param>
        public override void Init(IScriptContext context)
        {
        }
        #endregion

        #region Events

        /// <summary>
        /// Has the same signature as EventOutFunction, so that method can be stored in
        /// EventOut.handler. The last two parameters default to null for events that carry no
        /// result.
        /// </summary>
        public delegate void EventOutDelegate(EventTriggeredEventHandler EventTriggered, Connection eventOutConnection,
            object resultObject = null, Connection resultConnection = null);

        /// <summary>
        /// Handles an event raised by the invoked method and passes it to the connected blocks.
        /// </summary>
        /// <param name="EventTriggered">Handler of the event.</param>
        /// <param name="eventOutConnection">Connection of the event.</param>
        /// <param name="resultObject">Result of the event, can be <strong>null</strong>.</param>
        /// <param name="resultConnection">Connection serving the result, can be <strong>null</strong>.</param>
        public void EventOutFunction(EventTriggeredEventHandler EventTriggered, Connection eventOutConnection,
            object resultObject = null, Connection resultConnection = null)
        {
        }

        /// <summary>
        /// Binds one eventOutConnection of a MethodBlock to a handler. Trigger() is the form
        /// without a result, while Trigger(object, Connection) also passes a result and the
        /// connection serving it.
        /// </summary>
        public class EventOut
        {
            #region Fields
            /// <summary>
            /// <see cref="EventOut{T}.Trigger(T)"/>.
            /// </summary>
            protected EventOutDelegate handler;

            /// <summary>
            /// The connection passed on to the handler when this instance triggers.
            /// </summary>
            protected Connection eventOutConnection;

            #endregion

            #region Constructors

            /// <summary>
            /// Takes the owning block and one of its event-out connections.
            /// </summary>
            public EventOut(MethodBlock methodBlock, Connection eventOutConnection)
            {
            }

            #endregion

            #region Event invocation methods

            /// <summary>
            /// Triggers the event of the block.
            /// </summary>
            /// <param name="parameter">Parameter for the event, can be <strong>null</strong>.</param>
            public void Trigger(object parameter, Connection resultConnection)
            {
               
            }

            /// <summary>
            /// Virtual so that derived forms can change how a result-less trigger is raised.
            /// </summary>
            public virtual void Trigger()
            {
              
            }
            #endregion

            #region Properties

            /// <summary>
            /// Raised when <see cref="Trigger(object, Connection)"/> is called.
            /// </summary>
            public event EventTriggeredEventHandler EventTriggered;
            #endregion
        }

        /// <summary>
        /// Typed form of EventOut. Trigger(T) takes only the parameter, because the result
        /// connection is kept per instance in resultConnection.
        /// </summary>
        public class EventOut<T> : EventOut
        {
            #region Fields
            Connection resultConnection;

            #endregion

            public EventOut(MethodBlock methodBlock, Connection eventOutConnection, Connection resultConnection) : base(methodBlock, eventOutConnection)
            {
                this.resultConnection = resultConnection;
            }

            #region Event invocation methods

            /// <summary>
            /// Triggers the event of the block.
            /// </summary>
            /// <param name="parameter">Parameter for the event.</param>
            public void Trigger(T parameter)
            {
            }
            #endregion
        }
        #endregion

        #region Run

        /// <summary>
        /// Runs the block.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            ExecuteMethod(context);
            result.Set(outConnection);
        }

        /// <summary>
        /// Sets the method properties from the runtime method parameters in the PropertyGrid
        /// </summary>
        void SetMethodPropertiesFromPropertyGrid()
        {
            // The method of that name in the named class, with one data connection a parameter; an
            // argument that nothing gives takes the parameter's default value.
            method = className?.ClassType?.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName?.Value);
            classType = className?.ClassType;
            if (method == null || inConnection == null)
                return;
            var connections = new List<Connection>();
            methodDefaultValues = new Dictionary<string, object>();
            foreach (var parameter in method.GetParameters())
            {
                var connection = ConnectionsList.Find(c => c.Name == parameter.Name) ?? new Connection(parameter.Name, this, ConnectionType.Data, parameter.ParameterType, parameter.HasDefaultValue);
                AddConnection(connection);
                connections.Add(connection);
                if (parameter.HasDefaultValue)
                    methodDefaultValues[parameter.Name] = parameter.DefaultValue;
            }
            parameterConnections = connections;
            numParametersMethodCalled = connections.Count;
        }

        /// <summary>
        /// Executes the method
        /// </summary>
        void ExecuteMethod(IScriptContext context)
        {
            if (method == null)
                throw new SequenceException(this, string.Format("No method {0} in {1}", methodName?.Value, className?.Value));
            instance = method.IsStatic ? null : instanceConnection.Connected ? instanceConnection.GetValue<object>(context) : instanceName?.Get(context);
            var arguments = new List<object>();
            foreach (var connection in parameterConnections)
            {
                object value = connection.GetValue<object>(context);
                if (value == null)
                    methodDefaultValues.TryGetValue(connection.Name, out value);
                var info = method.GetParameters()[arguments.Count];
                arguments.Add(value == null || info.ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, info.ParameterType, System.Globalization.CultureInfo.InvariantCulture));
            }
            resultConnection.Value = method.Invoke(instance, arguments.ToArray());
        }

        #endregion

        #region Overrides of Block

        /// <summary>
        /// Gets the string representation of the block.
        /// </summary>
        public override string Text => ToString();

        #endregion

        #region Protected virtual methods

        /// <summary>
        /// Called when the value of <see cref="ClassName"/> has changed.
        /// </summary>
        protected virtual void OnClassNameChanged()
        {
            SetMethodPropertiesFromPropertyGrid();
            ClassNameChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called when the value of <see cref="MethodName"/> has changed.
        /// </summary>
        protected virtual void OnMethodNameChanged()
        {
            SetMethodPropertiesFromPropertyGrid();
            MethodNameChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called when the value of <see cref="InstanceName"/> has changed.
        /// </summary>
        protected virtual void OnInstanceNameChanged()
        {
            InstanceNameChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Invalidates the link of the block when any of the block properties have changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments.</param>
        private void MethodBlock_Changed(object sender, EventArgs e)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        [BlockProperty(Order = 2)]
        public ClassField ClassName
        {
            // Setter of the Order = 2 property, reported through OnClassNameChanged and
            // ClassNameChanged. For static methods, instance holds the class Type rather than an
            // object.
            get { return className; }
            set { className = value; OnClassNameChanged(); }
        }

        /// <summary>
        /// Gets or sets the method name.
        /// </summary>
        [BlockProperty(Order = 3)]
        public MethodField MethodName
        {
            // Setter of the Order = 3 property, reported through OnMethodNameChanged and
            // MethodNameChanged.
            get { return methodName; }
            set { methodName = value; OnMethodNameChanged(); }
        }

        /// <summary>
        /// Gets or sets the instance name.
        /// </summary>
        [BlockProperty(Order = 1)]
        public InstanceField InstanceName
        {
            // Setter of the Order = 1 property, reported through OnInstanceNameChanged and
            // InstanceNameChanged.
            get { return instanceName; }
            set { instanceName = value; OnInstanceNameChanged(); }
        }

        /// <summary>
        /// Raised when the value of <see cref="ClassName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> ClassNameChanged;
        /// <summary>
        /// Raised when the value of <see cref="MethodName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> MethodNameChanged;
        /// <summary>
        /// Raised when the value of <see cref="InstanceName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> InstanceNameChanged;

        /// <summary>
        /// Gets the connection transfering input from the previous block. It can run the block.
        /// </summary>
        public Connection InConnection => inConnection;
        /// <summary>
        /// Gets the connection transfering the output of the method to the next block.
        /// </summary>
        public Connection OutConnection => outConnection;
        /// <summary>
        /// Gets the connection serving instance data. It cannot run the block.
        /// </summary>
        public Connection InstanceConnection => instanceConnection;
        #endregion
    }
}
