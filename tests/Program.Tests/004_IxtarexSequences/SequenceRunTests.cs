/*
 * Runs sequence graphs, given as XML or built in code, on a SequenceHost that advances one Step at
 * a time until Step returns false, and checks what the blocks did through Tracker blocks, host
 * variables, the state machine and log entries. Graphs are loaded from temp files because a
 * Sequence is constructed from a path. The tests cover flow and data links, breakpoints and their
 * conditions, behaviour-tree blocks, timed blocks driven by Update, switches and jumps, states and
 * sub state machines, formatted logs, reflection blocks, vectors, change events, and files that
 * fail to load. A stub Owner that holds no state is enough for the host, which keeps the variables
 * itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Sequences.Blocks;
using Xunit;

namespace Program.Tests.Sequences
{
	/// <summary>
	/// A sequence file loaded, then run by a host step by step.
	/// </summary>
	public class SequenceRunTests
	{
		/// <summary>
		/// Start sets mode to "hard", and the switch reads mode to take its "hard" output into both
		/// the loop and "also". The loop runs "turn" three times, then changes the state to Won,
		/// which fires the Won event. After that, the inverted false makes the If take its True
		/// branch.
		/// </summary>
		const string Graph = @"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Set variable' id='set' Variable='mode' Value='hard'/>
  <Block type='Variable' id='modeVar' VariableName='mode'/>
  <Block type='Switch' id='switch' Outputs='easy,hard'/>
  <Block type='Tracker' id='easy'/>
  <Block type='Loop' id='loop' NumberOfLoops='3'/>
  <Block type='Tracker' id='turn'/>
  <Block type='Change state' id='win' State='Won'/>
  <Block type='Event' id='onWon' EventName='Won'/>
  <Block type='Tracker' id='won'/>
  <Block type='Constant' id='no' ConstantValue='false'/>
  <Block type='Invert Boolean' id='not'/>
  <Block type='If' id='if'/>
  <Block type='Tracker' id='yes'/>
  <Block type='Tracker' id='else'/>
  <Block type='Tracker' id='also'/>
  <Link id='1' source='start.Out' target='set.In'/>
  <Link id='2' source='set.Out' target='switch.In'/>
  <Link id='3' source='modeVar.Get' target='switch.Value'/>
  <Link id='4' source='switch.easy' target='easy.In'/>
  <Link id='5' source='switch.hard' target='loop.In'/>
  <Link id='6' source='loop.Loop' target='turn.In'/>
  <Link id='7' source='loop.Out' target='win.In'/>
  <Link id='8' source='onWon.Out' target='won.In'/>
  <Link id='9' source='win.Out' target='not.In'/>
  <Link id='10' source='no.Value' target='not.Parameter'/>
  <Link id='11' source='not.Out' target='if.In'/>
  <Link id='12' source='not.Result' target='if.Bool'/>
  <Link id='13' source='if.True' target='yes.In'/>
  <Link id='14' source='if.False' target='else.In'/>
  <Link id='15' source='switch.hard' target='also.In'/>
</Sequence>";

		/// <summary>
		/// Every file gets a random name, so tests that run at the same time never share a file.
		/// </summary>
		internal static string WriteFile(string content)
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".seq");
			File.WriteAllText(path, content);
			return path;
		}

		/// <summary>
		/// Single throws unless exactly one tracker has the id, so a typo in an id fails the test.
		/// </summary>
		static int Count(Sequence sequence, string id)
		{
			return sequence.Blocks.OfType<TrackerBlock>().Single(block => block.Id == id).Count;
		}

		/// <summary>
		/// The step cap stops a graph that never ends from hanging the test run.
		/// </summary>
		static void RunToItsEnd(Sequence sequence, SequenceHost host = null)
		{
			host = host ?? new SequenceHost(new Owner());
			host.SetSequence(sequence);
			// Step returns false once nothing is left to run.
			for (var steps = 0; host.Step(); steps++)
				Assert.True(steps < 30);
		}

		[Fact]
		public void RunsAGraphStepByStepToItsEnd()
		{
			// The cap of 20 steps allows for every block in Graph with room to spare.
			var sequence = new Sequence(WriteFile(Graph));
			var host = new SequenceHost(new Owner());
			host.SetSequence(sequence);

			var steps = 0;
			while (host.Step())
				Assert.True(++steps < 20);

			// The Set variable block wrote to the host's own variables.
			Assert.Equal("hard", host.GetVariable("mode"));
			Assert.Equal(0, Count(sequence, "easy"));
			// Only the loop's Loop output feeds "turn", once per round, so three rounds give 3.
			Assert.Equal(3, Count(sequence, "turn"));
			// The Change state block moved the state machine to Won, and entering that state fired
			// the Won event.
			Assert.Equal("Won", host.StateMachine.State);
			Assert.Equal(1, Count(sequence, "won"));
			// Inverting the constant false gives true, so only the True branch ran.
			Assert.Equal(1, Count(sequence, "yes"));
			Assert.Equal(0, Count(sequence, "else"));
			// The switch's output linked to two blocks runs both.
			Assert.Equal(1, Count(sequence, "also"));
		}

		[Fact]
		public void StopsAtABreakpointStepsAndContinues()
		{
			var sequence = new Sequence(WriteFile(Graph));
			var reached = new List<string>();
			sequence.DebugContext.BreakpointReached += (sender, e) => reached.Add(e.BlockId);
			sequence.DebugContext.AddBreakpoint(new Breakpoint("switch") { Enabled = true });
			var host = new SequenceHost(new Owner());
			host.SetSequence(sequence);

			// Five steps reach the switch, whose breakpoint stops the run; the step before it has
			// already set mode.
			for (var i = 0; i < 5; i++)
				host.Step();
			// BreakpointReached is raised once even though Step was called again after the stop.
			Assert.Equal(new[] { "switch" }, reached);
			Assert.Equal("hard", host.GetVariable("mode"));
			Assert.Equal(0, Count(sequence, "turn"));

			// OnStep lets the run advance and stop again at the next block reached.
			sequence.DebugContext.OnStep();
			host.Step();
			host.Step();
			// Stepping stopped at the loop before it ran any round.
			Assert.Equal(new[] { "switch", "loop" }, reached);
			Assert.Equal(0, Count(sequence, "turn"));

			// OnContinue runs on without stopping at blocks that have no breakpoint.
			sequence.DebugContext.OnContinue();
			while (host.Step())
			{
			}
			Assert.Equal(3, Count(sequence, "turn"));
			// No breakpoint fired after the continue.
			Assert.Equal(new[] { "switch", "loop" }, reached);
		}

		[Fact]
		public void StopsOnlyWhereABreakpointsConditionHolds()
		{
			var sequence = new Sequence(WriteFile(Graph));
			var reached = new List<string>();
			sequence.DebugContext.BreakpointReached += (sender, e) => reached.Add(e.BlockId);
			// The mode is "hard", so this condition is false and the switch never stops the run.
			sequence.DebugContext.AddBreakpoint(new Breakpoint("switch") { Enabled = true, Condition = "mode == 'easy'" });
			// && binds before ||.
			sequence.DebugContext.AddBreakpoint(new Breakpoint("loop") { Enabled = true, Condition = "mode == 'easy' && 3 >= 2.5 || mode != 'easy'" });
			// A condition that can't be read, or evaluated, stops.
			sequence.DebugContext.AddBreakpoint(new Breakpoint("win") { Enabled = true, Condition = "mode ==" });
			// "mode" is a string and cannot be compared with 2, so this condition counts as one
			// that cannot be evaluated.
			sequence.DebugContext.AddBreakpoint(new Breakpoint("if") { Enabled = true, Condition = "mode >= 2" });
			var host = new SequenceHost(new Owner());
			host.SetSequence(sequence);

			for (var steps = 0; host.Step(); steps++)
			{
				Assert.True(steps < 30);
				// Continuing after every step resumes any stop, so all three breakpoints that hold
				// are reached in turn.
				sequence.DebugContext.OnContinue();
			}

			// The switch is missing because its condition was false; win and if stopped because
			// their conditions could not be read or evaluated.
			Assert.Equal(new[] { "loop", "win", "if" }, reached);
		}

		[Fact]
		public void RunsABehaviourTree()
		{
			// root: a1 runs, then the sequence fails and the inverter turns a failure into the
			// selector's success; r1 runs, then running counts as failure and ends the root.
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Sequencer' id='root'/>
  <Block type='Selector' id='sel'/>
  <Block type='Sequencer' id='seqA'/>
  <Block type='SuccessBlock' id='ok'/>
  <Block type='Tracker' id='a1'/>
  <Block type='FailureBlock' id='no'/>
  <Block type='Tracker' id='a2'/>
  <Block type='Inverter' id='inv'/>
  <Block type='FailureBlock' id='no2'/>
  <Block type='Tracker' id='b1'/>
  <Block type='Tracker' id='r1'/>
  <Block type='FailureIfRunning' id='fir'/>
  <Block type='RunningBlock' id='run'/>
  <Block type='Tracker' id='r2'/>
  <Link id='1' source='start.Out' target='root.In'/>
  <Link id='2' source='root.Out' target='sel.In'/>
  <Link id='3' source='root.Out' target='r1.In'/>
  <Link id='4' source='root.Out' target='fir.In'/>
  <Link id='5' source='root.Out' target='r2.In'/>
  <Link id='6' source='sel.Out' target='seqA.In'/>
  <Link id='7' source='sel.Out' target='inv.In'/>
  <Link id='8' source='sel.Out' target='b1.In'/>
  <Link id='9' source='seqA.Out' target='ok.In'/>
  <Link id='10' source='seqA.Out' target='a1.In'/>
  <Link id='11' source='seqA.Out' target='no.In'/>
  <Link id='12' source='seqA.Out' target='a2.In'/>
  <Link id='13' source='inv.Out' target='no2.In'/>
  <Link id='14' source='fir.Out' target='run.In'/>
</Sequence>"));
			// Each composite block takes its children in the order in which their links are
			// listed.
			RunToItsEnd(sequence);

			// a2 is skipped because "no" fails before it; b1 is skipped because the selector has
			// already succeeded through the inverter; r2 is skipped because the root stops at the
			// failure from FailureIfRunning.
			Assert.Equal(new[] { 1, 0, 0, 1, 0 }, new[] { "a1", "a2", "b1", "r1", "r2" }.Select(id => Count(sequence, id)));
		}

		[Fact]
		public void ATimeRetentionGivesItsLastResultAgainForItsRetentionTime()
		{
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='tick' EventName='Tick'/>
  <Block type='TimeRetention' id='keep' RetentionOnSuccess_sec='1'/>
  <Block type='SuccessDecoratorBlock' id='dec'/>
  <Block type='Tracker' id='work'/>
  <Link id='1' source='tick.Out' target='keep.In'/>
  <Link id='2' source='keep.Out' target='dec.In'/>
  <Link id='3' source='dec.Out' target='work.In'/>
</Sequence>"));
			var host = new SequenceHost(new Owner());
			host.SetSequence(sequence);
			var counts = new List<int>();
			foreach (var time in new[] { 0.5f, 0.25f, 0.5f, 0.5f })
			{
				// The Tick event is fired by hand at the start of each frame, and the flow is then
				// run until it is done.
				sequence.Blocks.OfType<EventBlock>().Single().Trigger(host);
				while (host.Step())
				{
				}
				counts.Add(Count(sequence, "work"));
				// Time only moves forward through Update, in seconds.
				host.Update(time);
			}

			// Run at 0, kept at 0.5 and 0.75, run again at 1.25.
			Assert.Equal(new[] { 1, 1, 1, 2 }, counts);
		}

		[Fact]
		public void GoesOnThroughSwitchesATogglesOutputsAndJumps()
		{
			// The loop makes four rounds, and each round goes to both the incremental switch and
			// the random switch.
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Loop' id='loop' NumberOfLoops='4'/>
  <Block type='Incremental switch' id='inc' Count='3'/>
  <Block type='Tracker' id='i1'/><Block type='Tracker' id='i2'/><Block type='Tracker' id='i3'/>
  <Block type='Random switch' id='rnd' Count='2'/>
  <Block type='Tracker' id='x1'/><Block type='Tracker' id='x2'/>
  <Block type='Toggle' id='tog' StartValue='true'/>
  <Block type='Tracker' id='on'/><Block type='Tracker' id='off'/>
  <Block type='Jump' id='j1' Name='there'/><Block type='Jump' id='j2' Name='there'/>
  <Block type='Tracker' id='landed'/>
  <Link id='1' source='start.Out' target='loop.In'/>
  <Link id='2' source='loop.Loop' target='inc.In'/>
  <Link id='3' source='inc.Out1' target='i1.In'/><Link id='4' source='inc.Out2' target='i2.In'/><Link id='5' source='inc.Out3' target='i3.In'/>
  <Link id='6' source='loop.Loop' target='rnd.In'/>
  <Link id='7' source='rnd.Out1' target='x1.In'/><Link id='8' source='rnd.Out2' target='x2.In'/>
  <Link id='9' source='start.Out' target='tog.In'/>
  <Link id='10' source='tog.OutOn' target='on.In'/><Link id='11' source='tog.OutOn' target='tog.Toggle'/>
  <Link id='12' source='tog.OutOn' target='tog.In'/><Link id='13' source='tog.OutOff' target='off.In'/>
  <Link id='14' source='loop.Out' target='j1.In'/><Link id='15' source='j2.Out' target='landed.In'/>
</Sequence>"));
			RunToItsEnd(sequence);

			// The incremental switch stays at its last output; the random one takes one a run.
			Assert.Equal(new[] { 1, 1, 2 }, new[] { "i1", "i2", "i3" }.Select(id => Count(sequence, id)));
			// Each round takes exactly one random output, so four rounds give four hits in all.
			Assert.Equal(4, Count(sequence, "x1") + Count(sequence, "x2"));
			// On, then toggled to off.
			Assert.Equal(new[] { 1, 1 }, new[] { "on", "off" }.Select(id => Count(sequence, id)));
			// The two Jump blocks share a name, so reaching j1 carries on from j2's output.
			Assert.Equal(1, Count(sequence, "landed"));
		}

		[Fact]
		public void EntersTheStatesOfAGraphAndStartsASubStateMachine()
		{
			// Start enters the Idle state; Idle's output enters the Combat sub state, and entering
			// Combat fires the Combat event in this same graph.
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='State' id='idle' State='Idle'/>
  <Block type='Sub state' id='combat' State='Combat'/>
  <Block type='Event' id='onCombat' EventName='Combat'/>
  <Block type='Tracker' id='entered'/>
  <Link id='1' source='start.Out' target='idle.In'/>
  <Link id='2' source='idle.Out' target='combat.In'/>
  <Link id='3' source='onCombat.Out' target='entered.In'/>
</Sequence>"));
			var sub = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Tracker' id='fight'/>
  <Link id='1' source='start.Out' target='fight.In'/>
</Sequence>"));
			// The sub sequence is set on the block directly, not loaded from the file.
			sequence.Blocks.OfType<SubStateMachineBlock>().Single().SetSubSequence(sub);
			var host = new SequenceHost(new Owner());
			var states = new List<string>();
			host.StateMachine.EnterState += (sender, e) => states.Add(e.NewState);
			RunToItsEnd(sequence, host);

			// EnterState is raised once for each state, in the order the states are entered.
			Assert.Equal(new[] { "Idle", "Combat" }, states);
			Assert.Equal(1, Count(sequence, "entered"));
			// Entering the sub state started its own sequence from its Start event.
			Assert.Equal(1, Count(sub, "fight"));
		}

		class Recorder : Ixtarex.Logs.ILogger
		{
			public readonly List<Ixtarex.Logs.LogEntry> Entries = new List<Ixtarex.Logs.LogEntry>();

			public void EntryAdded(Ixtarex.Logs.LogEntry entry)
			{
				Entries.Add(entry);
			}
		}

		[Fact]
		public void LogsAFormatWithTheValuesLinkedToItsArguments()
		{
			// Data links named "{0}" and "{1}" fill the matching placeholders: {0} gets the mode
			// variable and {1} gets the constant 3.
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Set variable' id='set' Variable='mode' Value='hard'/>
  <Block type='Variable' id='modeVar' VariableName='mode'/>
  <Block type='Constant' id='three' ConstantValue='3'/>
  <Block type='Formatted Log' id='log' Format='{1} turns in {0} mode' LogLevel='Warning'/>
  <Link id='1' source='start.Out' target='set.In'/>
  <Link id='2' source='set.Out' target='log.In'/>
  <Link id='3' source='modeVar.Get' target='log.{0}'/>
  <Link id='4' source='three.Value' target='log.{1}'/>
</Sequence>"));
			var recorder = new Recorder();
			// Log is static, so the recorder is removed in a finally block.
			Ixtarex.Logs.Log.AddLogger(recorder);
			try
			{
				RunToItsEnd(sequence);
			}
			finally
			{
				Ixtarex.Logs.Log.RemoveLogger(recorder);
			}

			// Single with a filter, because the run may log other entries besides the formatted
			// one.
			var entry = Assert.Single(recorder.Entries, e => e.Message.Contains("turns"));
			Assert.Equal("3 turns in hard mode", entry.Message);
			Assert.Equal(Ixtarex.Logs.LogLevel.Warning, entry.Level);
		}

		[Fact]
		public void AParallelBlockStartsEachOutputAtOnce()
		{
			// Built in code so that the parallel block's outputs can be added one by one; Init
			// comes before the outputs are added.
			var parallel = new ParallelBlock();
			parallel.Init();
			parallel.OutputLinksList.Add(new SequenceProperty<TriggerReady>());
			parallel.OutputLinksList.Add(new SequenceProperty<TriggerReady>());
			var sequence = new Sequence();
			var start = new EventBlock { EventName = "Start" };
			var wait = new WaitTimeBlock();
			var next = new TrackerBlock();
			var first = new TrackerBlock();
			// The trackers and the wait are initialised before they are added to the sequence.
			foreach (var block in new Block[] { wait, next, first })
				block.Init();
			foreach (var block in new Block[] { start, parallel, wait, next, first })
				sequence.AddBlock(block);
			var host = new SequenceHost(new Owner());
			// The parallel block is initialised again, now with the host.
			parallel.Init(host);
			sequence.AddLink(new Link(start.Outputs, parallel.Inputs));
			// Output 0 leads through a one-second wait to "next"; output 1 leads straight to
			// "first".
			sequence.AddLink(new Link(parallel.OutputLinksList[0].Connection, wait.InConnection));
			sequence.AddLink(new Link(wait.OutConnection, next.Inputs));
			sequence.AddLink(new Link(parallel.OutputLinksList[1].Connection, first.Inputs));
			// The wait's only data connection holds its delay, 1 second here, and no time is
			// advanced.
			wait.Connections.OfType<Data>().Single().Value = 1f;
			host.SetSequence(sequence);

			// After two steps the second output has run even though the first is still waiting.
			host.Step();
			host.Step();
			// The second output ran while the first still waits.
			Assert.Equal(new[] { 1, 0 }, new[] { first.Count, next.Count });
		}

		[Fact]
		public void ASequenceRunsAfterABlockIsRemovedFromItsMiddle()
		{
			var sequence = new Sequence();
			var start = new EventBlock { EventName = "Start" };
			var removed = new TrackerBlock();
			var last = new TrackerBlock();
			removed.Init();
			last.Init();
			foreach (var block in new Block[] { start, removed, last })
				sequence.AddBlock(block);
			// Start links straight to "last"; the removed block was never linked.
			sequence.AddLink(new Link(start.Outputs, last.Inputs));
			// The test expects removing a block from the middle of the list to leave a sequence
			// that still runs.
			sequence.RemoveBlock(removed);

			RunToItsEnd(sequence);

			Assert.Equal(1, last.Count);
		}

		public class Player
		{
			public int Score { get; set; }

			public List<string> Names { get; set; }

			public int Add(int points)
			{
				return Score += points;
			}
		}

		[Fact]
		public void SetsCallsGetsAndWalksAListOnAnObject()
		{
			// The set makes Score 7, Add(3) makes it 10, and the get copies 10 into the variable
			// "score". The Names list then feeds Foreach, which writes each item into "last".
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Set property' id='set' InstanceName='player' PropertyName='Score' Value='7'/>
  <Block type='Method' id='add' InstanceName='player' ClassName='Program.Tests.Sequences.SequenceRunTests+Player' MethodName='Add' points='3'/>
  <Block type='Get property' id='get' InstanceName='player' PropertyName='Score'/>
  <Block type='Set variable' id='copy' Variable='score'/>
  <Block type='Get property' id='names' InstanceName='player' PropertyName='Names'/>
  <Block type='Foreach' id='each'/>
  <Block type='Set variable' id='name' Variable='last'/>
  <Link id='1' source='start.Out' target='set.In'/>
  <Link id='2' source='set.Out' target='add.In'/>
  <Link id='5' source='add.Out' target='get.In'/>
  <Link id='3' source='get.Out' target='copy.In'/>
  <Link id='4' source='get.Result' target='copy.Value'/>
  <Link id='6' source='copy.Out' target='names.In'/>
  <Link id='7' source='names.Out' target='each.In'/>
  <Link id='8' source='names.Result' target='each.Parameter'/>
  <Link id='9' source='each.Foreach' target='name.In'/>
  <Link id='10' source='each.Object' target='name.Value'/>
</Sequence>"));
			// The list holds "a", "b" and "c", so the last item written is "c".
			var player = new Player { Names = new List<string> { "a", "b", "c" } };
			var host = new SequenceHost(new Owner());
			// Blocks find the instance through the host variable named in InstanceName.
			host.InitVariable("player", player, VariableContext.Host);
			host.SetSequence(sequence);
			while (host.Step())
			{
			}

			// 7 + 3 = 10, written to the object itself.
			Assert.Equal(10, player.Score);
			Assert.Equal(10, host.GetVariable("score"));
			// Foreach runs its body with each item of the list, the last one last.
			Assert.Equal("c", host.GetVariable("last"));
		}

		[Fact]
		public void WaitsForItsDelay()
		{
			// A second Start event reaches hold.Wait at once and parks there; the Wait time
			// block's output reaches hold.Set after one second and releases the flow to "done".
			var sequence = new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Wait time' id='wait' Delay='1'/>
  <Block type='Event' id='held' EventName='Start'/>
  <Block type='Wait event' id='hold'/>
  <Block type='Tracker' id='done'/>
  <Link id='1' source='start.Out' target='wait.In'/>
  <Link id='2' source='wait.Out' target='hold.Set'/>
  <Link id='3' source='held.Out' target='hold.Wait'/>
  <Link id='4' source='hold.Out' target='done.In'/>
</Sequence>"));
			var host = new SequenceHost(new Owner());
			host.SetSequence(sequence);
			var frames = 0;
			// The flow held at the event goes on once the delay has set it.
			while (host.Step())
			{
				// Each frame advances 0.25 s, so the one-second delay has run out after four
				// updates.
				host.Update(0.25f);
				frames++;
				// After three frames only 0.75 s has passed, so "done" cannot have run yet.
				if (frames < 4)
					Assert.Equal(0, Count(sequence, "done"));
			}

			Assert.Equal(1, Count(sequence, "done"));
			// Six to nine frames leaves room for the steps that the release and the final tracker
			// take after the delay.
			Assert.InRange(frames, 6, 9);
		}

		[Fact]
		public void NormalizesAndChangesAVector()
		{
			var host = new SequenceHost(new Owner());
			// The vector (3, 0, 4) has length 5, so normalizing it gives (0.6, 0, 0.8).
			host.SetSequence(new Sequence(WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Vector3' id='v' Name='v' X='3' Y='0' Z='4'/>
  <Block type='Normalize Vector3' id='norm'/>
  <Block type='Set variable' id='set' Variable='direction'/>
  <Block type='Change Vector3' id='change' ModifiedY='2'/>
  <Block type='Set variable' id='setChanged' Variable='changed'/>
  <Link id='1' source='start.Out' target='norm.In'/><Link id='2' source='norm.Out' target='set.In'/>
  <Link id='3' source='v.v' target='norm.Parameter'/><Link id='4' source='norm.Result' target='set.Value'/>
  <Link id='5' source='set.Out' target='change.In'/><Link id='6' source='change.Out' target='setChanged.In'/>
  <Link id='7' source='v.v' target='change.Vector3'/><Link id='8' source='change.Result' target='setChanged.Value'/>
</Sequence>")));
			while (host.Step())
			{
			}

			// Vector3 compares by its components.
			Assert.Equal(new Ixtarex.Engine.Vector3(0.6f, 0, 0.8f), host.GetVariable("direction"));
			// Change Vector3 replaces only the axes it is given.
			Assert.Equal(new Ixtarex.Engine.Vector3(3, 2, 4), host.GetVariable("changed"));
		}

		[Fact]
		public void TellsOfEachBlockAndLinkAddedOrRemoved()
		{
			var sequence = new Sequence(WriteFile(Graph));
			var changes = 0;
			// Counts changes to the sequence as a whole: each block or link added or removed.
			sequence.Changed += (sender, e) => changes++;
			var changedBlocks = new List<Block>();
			sequence.BlockChanged += (sender, e) => changedBlocks.Add(e.Block);
			var tracker = new TrackerBlock();
			sequence.AddBlock(tracker);
			// While the tracker belongs to the sequence, its own change comes through
			// BlockChanged.
			tracker.OnChanged();
			sequence.RemoveBlock(tracker);
			// After removal its change no longer reaches the sequence.
			tracker.OnChanged();
			sequence.RemoveLink(sequence.Links.First(link => link != null));

			// Adding the block, removing it and removing one link make three; the block's own
			// change is not counted here.
			Assert.Equal(3, changes);
			// A block's own change is told through its sequence while it belongs to it.
			Assert.Equal(new Block[] { tracker }, changedBlocks);
		}

		[Fact]
		public void ABadFileIsRefused()
		{
			// The XML is cut off in the middle of an element.
			Assert.Throws<SequenceException>(() => new Sequence(WriteFile("<Sequence><Block type='Event'")));
			var unknown = Assert.Throws<SequenceException>(() => new Sequence(WriteFile("<Sequence><Block type='Teleport' id='a'/></Sequence>")));
			// The message names the block type that could not be found.
			Assert.Contains("Teleport", unknown.Message);
			// The link points to block "b", which the file does not define.
			Assert.Throws<SequenceException>(() => new Sequence(WriteFile("<Sequence><Block type='Event' id='a'/><Link id='1' source='a.Out' target='b.In'/></Sequence>")));
		}

		/// <summary>
		/// The object the host runs the sequence for.
		/// </summary>
		class Owner : IScriptComponent
		{
			/// <summary>
			/// Every member returns a fixed value or does nothing, so the only state the tests see
			/// is the host's.
			/// </summary>
			public string Id => "owner";
			public Sequence Sequence => null;
			public float DeltaTime => 0;
			public IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack => Enumerable.Empty<SubStateMachineBlock>();
			public void InitVariable(string name, object value, VariableContext context = VariableContext.Sequence) { }
			public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence) { }
			public object GetVariable(string name, VariableContext context = VariableContext.Sequence) { return null; }
			public void SetValue(string name, object value) { }
			public void SetPublicConnectionValue(Connection connection, object value) { }
			public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e) { }
		}
	}
}
