/*
 * Carries the camera's manual-recording notifications from the native callbacks to subscribers.
 * EntityCameraCbProxy holds the camera weakly and forwards each callback while the camera is
 * alive. The camera converts the native strings and error on the callback's thread and queues a
 * raise method on the invoker's thread with the converted values. That method calls whatever
 * handlers are subscribed at that moment. Both Dispose overrides pass the same flag straight to
 * the base class.
 */
namespace TorreVio
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;


	internal class EntityCameraCbProxy : EntityCbProxy
	{
		public EntityCameraCbProxy(EntityCamera pParent) : base(pParent) { }

		~EntityCameraCbProxy()
		{
			this.Dispose(false);
		}

		public unsafe void HandleManualRecordStateChange( std.bc* nvrUuid, std.bc* deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording )
		{
			// Target is null once the camera has been collected, and the callback is then ignored.
			EntityCamera entityCam = base.m_parent.Target as EntityCamera;
			if( entityCam != null )
			{
				entityCam.HandleManualRecordStateChangeEvent( nvrUuid, deviceId, bIsManuallyRecording );
			}
		}
		public unsafe void HandleManualRecordError( std.bc* nvrUuid, std.bc* deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording, Galrarel.AvgError_t error )
		{
			EntityCamera entityCam = base.m_parent.Target as EntityCamera;
			if( entityCam != null )
			{
				entityCam.HandleManualRecordErrorEvent( nvrUuid, deviceId, bIsManuallyRecording, error );
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			// Both branches forward the same flag, so this override behaves as the base Dispose.
			if( disposing )
			{
				base.Dispose( true );
			}
			else
			{
				base.Dispose( false );
			}
		}
	}

	internal partial class EntityCamera : Entity, IEntityCamera
	{
		~EntityCamera()
		{
			this.Dispose( false );
		}

		public override EntityType Type { get { return EntityType.Camera; } }
		public unsafe void HandleManualRecordStateChangeEvent( std.bc* nvrUuid, std.bc* deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording )
		{
			// The strings are turned into managed ones here, before queueing, so the queued call
			// carries no native pointers.
			object[] args = new object[] {
				StringOps.StdStringToSystemString(nvrUuid),
				StringOps.StdStringToSystemString( deviceId ),
				bIsManuallyRecording
			};
			// The elements follow the order of RaiseManualRecordStateChangeEventGuiT_'s
			// parameters: nvrUuid, deviceId, then the flag.
			Invoker.BeginInvoke( new ManualRecordStateChangeHandler( this.RaiseManualRecordStateChangeEventGuiT_ ), args );

		}

		private void RaiseManualRecordStateChangeEventGuiT_( string nvrUuid, string deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording )
		{
			this.raise_ManualRecordStateChange( nvrUuid, deviceId, bIsManuallyRecording );
		}

		public unsafe void HandleManualRecordErrorEvent( std.bc* nvrUuid, std.bc* deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording, Galrarel.AvgError_t error )
		{
			// As for state changes, the values are converted before queueing, in the order of the
			// raise method's parameters, with the native error code cast to AvgError.
			object[] args = new object[] {
				StringOps.StdStringToSystemString(nvrUuid),
				StringOps.StdStringToSystemString( deviceId ),
				bIsManuallyRecording,
				(AvgError)error
			};
			Invoker.BeginInvoke( new ManualRecordErrorHandler( this.RaiseManualRecordErrorEventGuiT_ ), args );

		}

		private void RaiseManualRecordErrorEventGuiT_( string nvrUuid, string deviceId, [MarshalAs( UnmanagedType.U1 )] bool bIsManuallyRecording, AvgError error )
		{
			this.raise_ManualRecordError( nvrUuid, deviceId, bIsManuallyRecording, error );
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				base.Dispose( true );
			}
			else
			{
				base.Dispose( false );
			}
		}

		public virtual event ManualRecordStateChangeHandler ManualRecordStateChange
		{
			// Synchronized locks the camera instance, so concurrent adds and removes cannot lose a
			// handler while the delegate is being combined.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_manualRecordStateChange = (ManualRecordStateChangeHandler)System.Delegate.Combine( m_manualRecordStateChange, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_manualRecordStateChange = (ManualRecordStateChangeHandler)System.Delegate.Remove( m_manualRecordStateChange, value );
			}
		}

		private ManualRecordStateChangeHandler m_manualRecordStateChange;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_ManualRecordStateChange(string nvrUuid, string deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording)
		{
			// The field is copied first, so a handler removed on another thread between the check
			// and the call cannot leave a null delegate to invoke.
			ManualRecordStateChangeHandler handler = m_manualRecordStateChange;
			if (handler != null)
			{
				handler(nvrUuid, deviceId, bIsManuallyRecording);
			}
		}
		public virtual event ManualRecordErrorHandler ManualRecordError
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_manualRecordError = (ManualRecordErrorHandler)System.Delegate.Combine( m_manualRecordError, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_manualRecordError = (ManualRecordErrorHandler)System.Delegate.Remove( m_manualRecordError, value );
			}
		}

		private ManualRecordErrorHandler m_manualRecordError;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_ManualRecordError(string nvrUuid, string deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording, AvgError error)
		{
			// Same copy-then-check pattern as raise_ManualRecordStateChange; with no subscriber
			// the notification is dropped.
			ManualRecordErrorHandler handler = m_manualRecordError;
			if (handler != null)
			{
				handler(nvrUuid, deviceId, bIsManuallyRecording, error);
			}
		}
	}
}
