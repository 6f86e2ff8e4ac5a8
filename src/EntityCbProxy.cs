/*
 * Forwards entity-info-change notifications to an Entity held through a weak reference, so the
 * proxy does not extend the Entity's lifetime.
 */
namespace TorreVio
{
	using System;
	using Owl;
	using std;
	using Galrarel;

	internal class EntityCbProxy : System.IDisposable
	{
		public EntityCbProxy(Entity pParent)
		{
			m_parent = new System.WeakReference(pParent);
		}
		~EntityCbProxy()
		{
			Dispose(false);
		}
		public void HandleEntityInfoChange()
		{
			Entity entity = m_parent.Target as Entity;
			// A collected Entity makes Target null, and the notification is then ignored.
			if (entity != null)
			{
				entity.HandleInfoChangedEvent();
			}
		}
		protected System.WeakReference m_parent;
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
