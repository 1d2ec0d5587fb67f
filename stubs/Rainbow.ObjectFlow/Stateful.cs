// Replacement of Rainbow.ObjectFlow's stateful workflow engine, written from what 002's Workflows
// folder calls: a workflow is a list of steps; each Yield ends a segment, and Start resumes a
// subject at the segment that follows the Yield of its current state.
using System;
using System.Collections.Generic;
using System.Linq;
using Rainbow.ObjectFlow.Framework;
using Rainbow.ObjectFlow.Interfaces;

namespace Rainbow.ObjectFlow.Interfaces
{
	/// <summary>A label a workflow defines with Define and jumps to with BranchTo.</summary>
	public interface IDeclaredOperation { }
}

namespace Rainbow.ObjectFlow.Helpers
{
	public static class Declare
	{
		class Label : IDeclaredOperation { }

		public static IDeclaredOperation Step() { return new Label(); }
	}
}

namespace Rainbow.ObjectFlow.Framework
{
	/// <summary>An operation a workflow runs with Do&lt;TOperation&gt;(); the run stops unless it reports success.</summary>
	public abstract class BasicOperation<T>
	{
		internal bool SuccessResult { get; private set; }

		public abstract T Execute(T data);

		protected void SetSuccessResult(bool success) { SuccessResult = success; }
	}
}

namespace Rainbow.ObjectFlow.Stateful
{
	/// <summary>A subject that keeps its state per workflow id.</summary>
	public interface IStatefulObject
	{
		object GetStateId(object workflowId);
		void SetStateId(object workflowId, object stateId);
	}

	public interface ITransition
	{
		object WorkflowId { get; }
		object From { get; }
		object To { get; }
	}

	public interface IStateObserver<T> { }

	public interface IWorkflowMediator<T> where T : class, IStatefulObject
	{
		void Start(T subject);
		void Start(T subject, IDictionary<string, object> options);
		void Start(T subject, object options);
		IEnumerable<ITransition> GetPossibleTransitions(T subject);
		bool CanDoTransition(object from, object to);
	}

	public interface IStatefulWorkflow<T> where T : class, IStatefulObject
	{
		/// <summary>Places a label here.</summary>
		IStatefulWorkflow<T> Define(IDeclaredOperation label);
		IStatefulWorkflow<T> Do(Action<T> action);
		IStatefulWorkflow<T> Do(Action<T, IDictionary<string, object>> action);
		IStatefulWorkflow<T> Do<TOperation>() where TOperation : BasicOperation<T>, new();
		/// <summary>The next step runs only when the condition holds.</summary>
		IStatefulWorkflow<T> When(Predicate<T> condition);
		IStatefulWorkflow<T> When(Func<T, IDictionary<string, object>, bool> condition);
		/// <summary>The next step runs only when the condition does not hold.</summary>
		IStatefulWorkflow<T> Unless(Predicate<T> condition);
		IStatefulWorkflow<T> BranchTo(IDeclaredOperation label);
		/// <summary>Sets the subject's state and stops; the next Start in that state goes on from here.</summary>
		IStatefulWorkflow<T> Yield(object state);
	}

	class Transition : ITransition
	{
		public object WorkflowId { get; set; }
		public object From { get; set; }
		public object To { get; set; }
	}

	public class StatefulWorkflow<T> : IStatefulWorkflow<T> where T : class, IStatefulObject
	{
		internal enum Kind { Label, Do, Branch, Yield }

		internal class Step
		{
			public Kind Kind;
			public Func<T, IDictionary<string, object>, bool> Condition;
			public Func<T, IDictionary<string, object>, T> Action;
			public IDeclaredOperation Label;
			public object State;
		}

		internal readonly List<Step> steps = new List<Step>();
		Func<T, IDictionary<string, object>, bool> pending;

		public StatefulWorkflow(object workflowId) { WorkflowId = workflowId; }

		public object WorkflowId { get; private set; }

		IStatefulWorkflow<T> Add(Step step)
		{
			if (step.Kind != Kind.Label) {
				step.Condition = pending;
				pending = null;
			}
			steps.Add(step);
			return this;
		}

		public IStatefulWorkflow<T> Define(IDeclaredOperation label) { return Add(new Step { Kind = Kind.Label, Label = label }); }

		public IStatefulWorkflow<T> Do(Action<T> action) { return Do((s, o) => action(s)); }

		public IStatefulWorkflow<T> Do(Action<T, IDictionary<string, object>> action)
		{
			return Add(new Step { Kind = Kind.Do, Action = (s, o) => { action(s, o); return s; } });
		}

		public IStatefulWorkflow<T> Do<TOperation>() where TOperation : BasicOperation<T>, new()
		{
			return Add(new Step { Kind = Kind.Do, Action = (s, o) => {
				var operation = new TOperation();
				var result = operation.Execute(s);
				return operation.SuccessResult ? result : null;
			} });
		}

		public IStatefulWorkflow<T> When(Predicate<T> condition) { return When((s, o) => condition(s)); }

		public IStatefulWorkflow<T> When(Func<T, IDictionary<string, object>, bool> condition)
		{
			var before = pending;
			pending = before == null ? condition : (s, o) => before(s, o) && condition(s, o);
			return this;
		}

		public IStatefulWorkflow<T> Unless(Predicate<T> condition) { return When((s, o) => !condition(s)); }

		public IStatefulWorkflow<T> BranchTo(IDeclaredOperation label) { return Add(new Step { Kind = Kind.Branch, Label = label }); }

		public IStatefulWorkflow<T> Yield(object state) { return Add(new Step { Kind = Kind.Yield, State = state }); }

		internal int IndexOf(IDeclaredOperation label)
		{
			int i = steps.FindIndex(s => s.Kind == Kind.Label && s.Label == label);
			if (i < 0)
				throw new InvalidOperationException("Workflow " + WorkflowId + " branches to a step it never defines");
			return i;
		}

		/// <summary>Where a subject in the given state goes on: after the Yield that sets it; a fresh subject (null, or a state no Yield sets) at the start.</summary>
		internal int SegmentOf(object state)
		{
			return steps.FindIndex(s => s.Kind == Kind.Yield && state != null && Equals(s.State, state)) + 1;
		}

		/// <summary>Every state a run from the given position can stop in (null for the end), in definition order.</summary>
		internal IEnumerable<object> Targets(int start)
		{
			var seen = new HashSet<int>();
			var ends = new SortedDictionary<int, object>();
			var todo = new Stack<int>();
			todo.Push(start);
			while (todo.Count > 0) {
				for (int i = todo.Pop(); seen.Add(i); i++) {
					if (i >= steps.Count) {
						ends[int.MaxValue] = null;
						break;
					}
					var step = steps[i];
					if (step.Kind == Kind.Yield) {
						ends[i] = step.State;
						if (step.Condition == null)
							break;
					} else if (step.Kind == Kind.Branch) {
						if (step.Condition == null) {
							todo.Push(IndexOf(step.Label));
							break;
						}
						todo.Push(IndexOf(step.Label));
					}
				}
			}
			return ends.Values;
		}
	}

	/// <summary>Runs a subject through the workflow its subclass defines.</summary>
	public abstract class WorkflowMediator<T> : IWorkflowMediator<T> where T : class, IStatefulObject
	{
		StatefulWorkflow<T> workflow;

		StatefulWorkflow<T> Workflow {
			get { return workflow ?? (workflow = (StatefulWorkflow<T>)Define()); }
		}

		protected abstract IStatefulWorkflow<T> Define();

		/// <summary>Checked before each run; a subject that fails it is left as it is.</summary>
		protected virtual bool Validate(T subject) { return true; }

		/// <summary>Called after each run with the state before and after it.</summary>
		protected virtual void OnFinished(T subject, object from, object to) { }

		public void Start(T subject) { Start(subject, (IDictionary<string, object>)null); }

		/// <summary>The options' public properties become the named options.</summary>
		public void Start(T subject, object options)
		{
			var dictionary = options as IDictionary<string, object>;
			if (dictionary == null && options != null)
				dictionary = options.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(options, null));
			Start(subject, dictionary);
		}

		public void Start(T subject, IDictionary<string, object> options)
		{
			var wf = Workflow;
			var id = wf.WorkflowId;
			var from = subject.GetStateId(id);
			int i = wf.SegmentOf(from);
			if (!Validate(subject))
				return;
			T current = subject;
			for (; i < wf.steps.Count; i++) {
				var step = wf.steps[i];
				if (step.Kind == StatefulWorkflow<T>.Kind.Label || (step.Condition != null && !step.Condition(current, options)))
					continue;
				if (step.Kind == StatefulWorkflow<T>.Kind.Do) {
					current = step.Action(current, options);
					if (current == null)
						return;
				} else if (step.Kind == StatefulWorkflow<T>.Kind.Branch) {
					i = wf.IndexOf(step.Label);
				} else {
					current.SetStateId(id, step.State);
					OnFinished(current, from, step.State);
					return;
				}
			}
			current.SetStateId(id, null);
			OnFinished(current, from, null);
		}

		/// <summary>The moves from the subject's state to another one, in definition order.</summary>
		public virtual IEnumerable<ITransition> GetPossibleTransitions(T subject)
		{
			var wf = Workflow;
			var from = subject.GetStateId(wf.WorkflowId);
			return Transitions(wf, from);
		}

		public virtual bool CanDoTransition(object from, object to)
		{
			return Transitions(Workflow, from).Any(t => Equals(t.To, to));
		}

		static IEnumerable<ITransition> Transitions(StatefulWorkflow<T> wf, object from)
		{
			return wf.Targets(wf.SegmentOf(from)).Where(to => !Equals(to, from))
				.Select(to => (ITransition)new Transition { WorkflowId = wf.WorkflowId, From = from, To = to }).ToList();
		}
	}
}
