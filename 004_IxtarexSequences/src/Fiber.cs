using System;

using System.Collections.Generic;
using System.Linq;


using System.Runtime.CompilerServices;

using Ixtarex.Sequences.Blocks;

namespace Ixtarex.Sequences
{
    /*
    * Class that represent a fiber, which is a concurrent execution also named a thread.
    *
    */
    public partial class Fiber : IScriptContext
    {
        /// <summary>
        /// One active position of a fiber: the block reached through a connection, plus the node it
        /// came from. A controller chosen from the target connection's type decides which
        /// connections it walks.
        /// </summary>
        public class FiberNode
        {
            private FiberNode parent;

            private Block block;

            public FiberNode Parent { [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return parent;
                }
            }

            /*
            * The block that is currently executed
            */
            public Block Block {
                get
                {
                    return block;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    block = value;
                }
            }

            private IFiberNodeController fiberNodeController;

            /// <summary>
            /// The connection the node's block is entered through.
            /// </summary>
            public Connection Input => Block == null ? null : fiberNodeController.GetCurrent();

            /// <summary>
            /// The connection whose linked blocks the node walks.
            /// </summary>
            public Connection Source { get; private set; }

            /// <summary>
            /// Only Input and MacroInput targets are supported. Any other connection type throws
            /// NotSupportedException, so a node never exists without a controller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public FiberNode(Connection connection)
            {
                Source = connection;
                if (connection.Target.Type == ConnectionType.Input)
                {
                    fiberNodeController = new DefaultFiberNodeController(connection);
                }
                else if (connection.Target.Type == ConnectionType.MacroInput)
                {
                    fiberNodeController = new MacroFiberNodeController(connection);
                }
                else
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Reset must come before the move so that a reused node starts again from the
            /// beginning of its controller's list, not from where it last stopped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Init(FiberNode parent)
            {
                this.parent = parent;

                fiberNodeController.Reset();

                MoveToNextConnection();
            }

            /*
            * Move the fiber to the next input on the node
            */
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void MoveToNextConnection()
            {
                fiberNodeController.MoveNext();

                var targetConnection = fiberNodeController.GetCurrent();

                // A null current connection means the controller is exhausted. Block becomes null,
                // which is how callers can tell this node has nothing left to run.
                if (targetConnection == null)
                {
                    Block = null;
                    return;
                }


                // The node's block is the block that owns the target connection.
                Block = targetConnection.Parent;
            }
        }



        /// <summary>
        /// This is the contract as FiberNode uses it: call Reset once, then MoveNext before every
        /// GetCurrent. FiberNode treats a null from GetCurrent as the end of the list.
        /// </summary>
        public interface IFiberNodeController
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            void Reset(); // Start a the start of the list

            [MethodImpl(MethodImplOptions.NoInlining)]
            void MoveNext(); // MoveNext on the list

            [MethodImpl(MethodImplOptions.NoInlining)]
            Connection GetCurrent(); // Return the current element of the stack
        }

        public partial class DefaultFiberNodeController : IFiberNodeController
        {
            /// <summary>
            /// Controller for a plain Input target. Its list holds only the connection it was built
            /// with, and index marks the position within that connection's links.
            /// </summary>
            int index = 0;
            List<Connection> inputsList = new List<Connection>();

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DefaultFiberNodeController(Connection connection)
            {
                inputsList.Add(connection);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
                index = 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void MoveNext()
            {
                index++;
            }

            /// <summary>
            /// The input at the other end of the connection's link at index, while its links last.
            /// </summary>
            public Connection GetCurrent()
            {
                var links = inputsList[0].LinksList;
                return index >= 1 && index <= links.Count ? (links[index - 1].Source == inputsList[0] ? links[index - 1].Target : links[index - 1].Source) : null;
            }
        }

        /// <summary>
        /// Controller for a MacroInput target: the fiber goes on into the macro's inner blocks,
        /// through the inputs linked to the inner connection the macro input stands for.
        /// </summary>
        public partial class MacroFiberNodeController : IFiberNodeController
        {
            int index = 0;
            List<Connection> inputsList = new List<Connection>();

            public MacroFiberNodeController(Connection connection)
            {
                var macroInput = connection.Target;
                var inner = (macroInput.ParentBlock as MacroBlock)?.MacroizedConnection(macroInput);
                if (inner != null)
                    foreach (var link in inner.LinksList)
                        inputsList.Add(link.Source == inner ? link.Target : link.Source);
            }

            public void Reset()
            {
                index = 0;
            }

            public void MoveNext()
            {
                index++;
            }

            public Connection GetCurrent()
            {
                return index >= 1 && index <= inputsList.Count ? inputsList[index - 1] : null;
            }
        }

        private IScriptContext parentContext = null;
        private Sequence sequence;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Fiber(Sequence sequence)
        {
            Sequence = sequence;
        }

        private List<Connection> splits = new List<Connection>();

        private Stack<FlowBlock> flowBlockStack = new Stack<FlowBlock>();

        private List<Connection> pendingSplits = new List<Connection>();


        /*
        * The nodes of the fiber : représent the active node
        */
        private List<FiberNode> fiberNodes = new List<FiberNode>();

        /*
        * The nodes that recursively will become active nodes
        */
        private List<Connection> pendingConnections = new List<Connection>();

        private Dictionary<string, object> variables = new Dictionary<string, object>();

        private Stack<MacroBlock> traversedMacros= new Stack<MacroBlock>();

        /// <summary>
        /// The nodes walking the children of a flow block that waits for their results, each with
        /// the node of its flow block.
        /// </summary>
        private Dictionary<FiberNode, FiberNode> flowChildren = new Dictionary<FiberNode, FiberNode>();

        /// <summary>
        /// Appends a starting node for startConnection and keeps any nodes already present. The
        /// parent context starts as null, so it must be set here before any Sequence, Host or
        /// Global variable call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(IScriptContext parentContext, Connection startConnection)
        {
            this.parentContext = parentContext;
            AddNode(startConnection, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUnusedLink(Link link, IScriptContext context)
        {
        }

        /// <summary>
        /// Fiber-scope names live only in this fiber's own dictionary. Every other scope is passed
        /// to the parent context unchanged. An unknown context value does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            switch (context)
            {
                case VariableContext.Fiber:
                    InitVariable(variables, name, value);
                    break;
                case VariableContext.Sequence:
                    parentContext.InitVariable(name, value, context);
                    break;
                case VariableContext.Host:
                case VariableContext.Global:
                    parentContext.InitVariable(name, value, context);
                    break;
            }
        }

        /// <summary>
        /// Uses the same routing as InitVariable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            switch (context)
            {
                case VariableContext.Fiber:
                    SetVariable(variables, name, value);
                    break;
                case VariableContext.Sequence:
                    parentContext.SetVariable(name, value, context);
                    break;
                case VariableContext.Host:
                case VariableContext.Global:
                    parentContext.SetVariable(name, value, context);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPublicConnectionValue(Connection connection, object value)
        {
            parentContext.SetPublicConnectionValue(connection, value);
        }

        /// <summary>
        /// Time comes from the parent context, so every fiber of one host sees the same frame
        /// delta.
        /// </summary>
        public float DeltaTime { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parentContext.DeltaTime;
            }
        }

        public Sequence Sequence {
            get
            {
                return sequence;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                sequence = value;
            }
        }

        public IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parentContext.SubStateMachineBlocksStack;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            // An event raised inside the fiber's flow continues it through the event's output.
            if (e.OutConnection != null && e.OutConnection.Connected)
                pendingConnections.Add(e.OutConnection);
        }

        public IScriptContext ParentContext => parentContext;

        public object GetVariable(string name, VariableContext context = VariableContext.Sequence)
        {
            object value;
            if (context == VariableContext.Fiber)
                return variables.TryGetValue(name, out value) ? value : null;
            return parentContext.GetVariable(name, context);
        }

        public void SetValue(string name, object value)
        {
            parentContext.SetValue(name, value);
        }

        private void InitVariable(Dictionary<string, object> variables, string name, object value)
        {
            variables[name] = value;
        }

        private void SetVariable(Dictionary<string, object> variables, string name, object value)
        {
            if (variables.ContainsKey(name))
                variables[name] = value;
        }

        /// <summary>
        /// The block the fiber stopped before, at a breakpoint; null while it runs.
        /// </summary>
        public Block BreakpointBlock { get; private set; }

        bool passBreakpoint;

        bool breakAtNext;

        /// <summary>
        /// True once every node has run to its end.
        /// </summary>
        public bool Finished => fiberNodes.Count == 0 && pendingConnections.Count == 0;

        /// <summary>
        /// Lets the fiber run the block it stopped before.
        /// </summary>
        public void Resume()
        {
            passBreakpoint = true;
            breakAtNext = false;
        }

        /// <summary>
        /// Lets the fiber run the block it stopped before, and stops it again before the next one.
        /// </summary>
        public void StepOver()
        {
            passBreakpoint = true;
            breakAtNext = true;
        }

        /// <summary>
        /// Runs the block of each active node once. A block done with the step hands the flow on
        /// to the blocks linked to its next connection, and its node moves on to the next block
        /// linked to the connection it came through; a block that isn't done runs again at the
        /// next step. A block with an enabled breakpoint whose condition holds stops the fiber
        /// before it runs, until Resume. Returns false once the fiber has finished.
        /// </summary>
        public bool Step()
        {
            foreach (var connection in pendingConnections)
                AddNode(connection, null);
            pendingConnections.Clear();

            foreach (var node in fiberNodes.ToList())
            {
                var block = node.Block;
                if (block == null)
                {
                    fiberNodes.Remove(node);
                    continue;
                }
                if (!fiberNodes.Contains(node) || flowChildren.ContainsValue(node))
                    continue;

                if (!passBreakpoint && (breakAtNext || Sequence.DebugContext.BreakpointList.Any(b => b.Enabled && b.BlockId == block.Id && Stops(b))))
                {
                    BreakpointBlock = block;
                    Sequence.DebugContext.OnBreak(block.SequenceParent?.DebugContext.Path ?? string.Empty, block.Id);
                    return true;
                }
                passBreakpoint = false;
                BreakpointBlock = null;

                var result = new RunResult(null);
                (block as ActionBlock)?.Run(node.Input, this, result);
                if (result.Terminated)
                {
                    fiberNodes.Clear();
                    pendingConnections.Clear();
                    flowChildren.Clear();
                    return false;
                }
                if (!result.Completed && !(block is FlowBlock && result.NextConnection != null))
                    continue;
                if (!result.Completed)
                {
                    // A flow block not done yet runs the blocks linked to its output first, one
                    // after another, and waits for their results; with none linked, it is done.
                    var children = AddNode(result.NextConnection, node);
                    if (children != null)
                    {
                        flowChildren[children] = node;
                        continue;
                    }
                    result.Set(null, result.FlowResult);
                }
                Done(node, result);
            }

            return !Finished;
        }

        /// <summary>
        /// The node's block is done: the node moves on to the next block linked to the connection
        /// it came through, and the flow goes on through the block's next connection. A child of a
        /// flow block hands its result (success when it gives none) to the flow block, through its
        /// output; once the flow block is done, or its children have all run, the flow block's
        /// node is done in turn, with the flow block's result, else the last child's.
        /// </summary>
        void Done(FiberNode node, RunResult result)
        {
            node.MoveToNextConnection();
            if (!result.finished && result.NextConnection != null)
                AddNode(result.NextConnection, node);
            FiberNode flowNode;
            if (!flowChildren.TryGetValue(node, out flowNode))
            {
                if (node.Block == null)
                    fiberNodes.Remove(node);
                return;
            }
            var childResult = result.FlowResult == BehaviorTreeFlowResult.Undefined ? BehaviorTreeFlowResult.Success : result.FlowResult;
            var flowResult = new RunResult(null, false, false, childResult);
            ((ActionBlock)flowNode.Block).Run(node.Source, this, flowResult);
            if (!flowResult.Completed && node.Block != null)
                return;
            fiberNodes.Remove(node);
            flowChildren.Remove(node);
            if (!flowResult.Completed)
                flowResult.Set(null, childResult);
            Done(flowNode, flowResult);
        }

        /// <summary>
        /// A breakpoint stops the fiber unless its condition, evaluated in the fiber, is false; a
        /// condition that can't be read or evaluated stops it too.
        /// </summary>
        bool Stops(Breakpoint breakpoint)
        {
            try
            {
                return !(ExpressionHelper.Evaluate(breakpoint.Condition, this) is false);
            }
            catch (Exception)
            {
                return true;
            }
        }

        FiberNode AddNode(Connection connection, FiberNode parent)
        {
            if (!connection.Connected)
                return null;
            var node = new FiberNode(connection);
            node.Init(parent);
            fiberNodes.Add(node);
            return node;
        }
    }
}
