/*
 * Keeps a fixed ring of targets made by a factory and rotates a current index through them modulo
 * the count; Dispose disposes each non-null target.
 */
using System;
using System.Collections.Generic;
namespace Ixtarex.Engine
{
    public class RenderTargetChain : IDisposable
    {
        private int index;
        private List<RenderTarget> targets;

		public RenderTargetChain(int count, Func<int, RenderTarget> createTarget)
		{
			this.targets = new List<RenderTarget>();
			for (int i = 0; i < count; i++)
			{
				this.targets.Add(createTarget(i));
			}
		}

		public void Dispose()
		{
			foreach (RenderTarget current in this.targets)
			{
				if (current != null)
				{
					current.Dispose();
				}
			}
		}

		public RenderTarget CurrentTarget
		{
			get
			{
				return this.targets[this.index];
			}
		}

		public RenderTarget NextTarget
		{
			get
			{
				return this.targets[(this.index + 1) % this.targets.Count];
			}
		}

		public void MoveNext()
		{
			this.index = (this.index + 1) % this.targets.Count;
		}

		public RenderTarget this[int next]
		{
			get
			{
				// Offsets count from the next target, and the second modulo keeps negative offsets
				// in range. With 3 targets and index 0, [-3] gives (-2 + 3) % 3 = 1.
				return this.targets[((this.index + 1 + next) % this.targets.Count + this.targets.Count) % this.targets.Count];
			}
		}
    }
}
