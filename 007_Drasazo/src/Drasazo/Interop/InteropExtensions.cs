/*
 * Turns managed implementations of the Drasazo interfaces into marshal objects built over a block
 * of memory. Every MakeInterop overload takes the same steps. It casts the interface to
 * BaseInterfaceImpl and keeps the nonzero instance handle from its Interop record, or else
 * allocates a GCHandle for the object. It passes that handle and the interface's method table
 * pointer to SetInteropValues, copies the Interop record to InteropPtr with
 * Marshal.StructureToPtr, and wraps InteropPtr in the matching marshal type. The IString overload
 * skips releasing the block's old contents. MakeInteropString wraps a plain string and then uses
 * that overload.
 */
using System;

namespace Drasazo.Interop
{
	/// <summary>
	/// Holds no state of its own. All per-object data lives in the BaseInterfaceImpl being
	/// marshaled, and the only other inputs are the static interopTablePtr fields of the method
	/// table classes.
	/// </summary>
	public static class InteropExtensions
	{
		/// <summary>
		/// The compiler picks the overload from the argument's declared type, not from what the
		/// object implements. So the variable's declared type decides which method table is
		/// written.
		/// </summary>
		public static AdditionalDataMarshal MakeInterop(this IAdditionalData iface)
		{
			// This is a hard cast, not 'as'. An implementation that does not derive from
			// BaseInterfaceImpl throws InvalidCastException here, before any handle exists. A null
			// argument passes the cast and then fails with NullReferenceException when Interop is
			// read.
			var temp = (BaseInterfaceImpl)iface;

			// A zero instance is the only case that gets a new handle. Any nonzero value, such as
			// one left by an earlier call, goes on to SetInteropValues unchanged. For example, a
			// fresh object reading 0 takes the branch, and one reading a nonzero value skips it.
			IntPtr handle = temp.Interop.instance;
			// GCHandle.Alloc(object) creates a Normal handle. It keeps iface reachable for the
			// garbage collector until the handle is freed, but it does not pin the object. The
			// IntPtr conversion yields an opaque handle value, not the object's address, and
			// nothing in these methods frees it.
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// This must come before StructureToPtr. The copy below takes temp.Interop as it stands
			// at that moment, so swapping the two lines would write the values from before this
			// call into the block.
			temp.SetInteropValues(handle, AdditionalDataMethodsTable.interopTablePtr);
			// With fDeleteOld set to true, StructureToPtr first calls DestroyStructure on the
			// current contents at InteropPtr. That frees memory referenced by the block's
			// marshaled fields before the current Interop record is copied over it.
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			// The marshal wraps the pointer that was just filled, so it sees the handle and table
			// written above. Every overload in this class passes false as the second argument.
			return new AdditionalDataMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The only differences from the IAdditionalData overload are the table pointer and the
		/// marshal type. An object reaching here through IAdditionalTableCollection gets that table
		/// even if it also implements IAdditionalData.
		/// </summary>
		public static AdditionalTableCollectionMarshal MakeInterop(this IAdditionalTableCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, AdditionalTableCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new AdditionalTableCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Enumerators get their own method table, separate from their collection's. So marshaling
		/// an enumerator object writes a different table pointer than marshaling the collection
		/// object it came from.
		/// </summary>
		public static AdditionalTableCollectionEnumeratorMarshal MakeInterop(this IAdditionalTableCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, AdditionalTableCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new AdditionalTableCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Which overload runs, and so which table is used, is settled at compile time. Passing an
		/// object through a variable typed as IBinary always selects this one.
		/// </summary>
		public static BinaryMarshal MakeInterop(this IBinary iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// The static interopTablePtr is read on each call, not cached here. The block receives
			// whatever BinaryMethodsTable holds at the moment of the call.
			temp.SetInteropValues(handle, BinaryMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new BinaryMarshal(temp.InteropPtr, false);
		}
		public static ComputerMarshal MakeInterop(this IComputer iface)
		{
			// Only objects derived from BaseInterfaceImpl can be marshaled. Any other IComputer
			// implementation fails this cast with InvalidCastException.
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ComputerMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ComputerMarshal(temp.InteropPtr, false);
		}
		public static ComputerCollectionMarshal MakeInterop(this IComputerCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			// When instance already reads nonzero, this branch is skipped. Repeated calls on the
			// same object therefore do not allocate further handles in this method.
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ComputerCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ComputerCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Builds a new marshal object on every call, even for an object marshaled before. Each one
		/// wraps whatever InteropPtr returns at that call.
		/// </summary>
		public static ComputerCollectionEnumeratorMarshal MakeInterop(this IComputerCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ComputerCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ComputerCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		public static ConfigMarshal MakeInterop(this IConfig iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			// An allocated handle leaves this method only through SetInteropValues; the local
			// variable is discarded on return. Whether a later call sees a nonzero instance
			// depends on what SetInteropValues does with it.
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ConfigMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ConfigMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same steps as the other overloads, with CoreMethodsTable's pointer and a CoreMarshal as
		/// the result.
		/// </summary>
		public static CoreMarshal MakeInterop(this ICore iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, CoreMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new CoreMarshal(temp.InteropPtr, false);
		}
		public static CoreObjectMarshal MakeInterop(this ICoreObject iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// Every overload reads Interop and InteropPtr from the same BaseInterfaceImpl. Calling
			// another overload on this object afterwards therefore writes that other table into
			// this object's block.
			temp.SetInteropValues(handle, CoreObjectMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new CoreObjectMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The argument may be null syntactically, but the cast lets null through and the Interop
		/// read right after it throws.
		/// </summary>
		public static CoreRightsMarshal MakeInterop(this ICoreRights iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// CoreRightsMethodsTable.interopTablePtr is paired with whatever handle value was kept
			// or allocated above. Both values go in one call, never one without the other.
			temp.SetInteropValues(handle, CoreRightsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new CoreRightsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// If the cast succeeds but GCHandle.Alloc is reached, the object stays reachable for the
		/// garbage collector from then on, as long as the handle is not freed.
		/// </summary>
		public static DbMarshal MakeInterop(this IDb iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, DbMethodsTable.interopTablePtr);
			// The copy goes into the block at InteropPtr, which DbMarshal will also wrap. Both
			// reads of InteropPtr happen in this one call.
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new DbMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Uses DbRecordsetMethodsTable, distinct from the table for IDb. A recordset object passed
		/// as IDbRecordset therefore carries the recordset table.
		/// </summary>
		public static DbRecordsetMarshal MakeInterop(this IDbRecordset iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, DbRecordsetMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new DbRecordsetMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Enumerator over recordsets. It follows the same four steps and uses its own
		/// DbRecordsetEnumeratorMethodsTable.
		/// </summary>
		public static DbRecordsetEnumeratorMarshal MakeInterop(this IDbRecordsetEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, DbRecordsetEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new DbRecordsetEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Declaring the variable as IFileStream is what routes the call here rather than to
		/// another overload the object's class might also match.
		/// </summary>
		public static FileStreamMarshal MakeInterop(this IFileStream iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, FileStreamMethodsTable.interopTablePtr);
			// The old block contents are destroyed before the new record is written, as in every
			// overload except the IString one.
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new FileStreamMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The incident overloads (single, collection, enumerator) each pass a different table,
		/// even when one class implements several of them.
		/// </summary>
		public static IncidentMarshal MakeInterop(this IIncident iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The table written is IncidentCollectionMethodsTable's pointer, whatever other interfaces
		/// the object has.
		/// </summary>
		public static IncidentCollectionMarshal MakeInterop(this IIncidentCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// A nonzero instance is reused whatever interface it was first set up under. Only the
		/// table pointer changes between overloads.
		/// </summary>
		public static IncidentCollectionEnumeratorMarshal MakeInterop(this IIncidentCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with IncidentTypeMethodsTable and IncidentTypeMarshal.
		/// </summary>
		public static IncidentTypeMarshal MakeInterop(this IIncidentType iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentTypeMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentTypeMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// A failed cast happens before the GCHandle branch, so a non-BaseInterfaceImpl object
		/// never gets a handle here.
		/// </summary>
		public static IncidentTypeCollectionMarshal MakeInterop(this IIncidentTypeCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentTypeCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentTypeCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Uses the enumerator table for incident-type collections and returns a fresh
		/// IncidentTypeCollectionEnumeratorMarshal each call.
		/// </summary>
		public static IncidentTypeCollectionEnumeratorMarshal MakeInterop(this IIncidentTypeCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, IncidentTypeCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new IncidentTypeCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Link, LinkChain, their collections, enumerators and elements each map to their own
		/// method table in the overloads that follow.
		/// </summary>
		public static LinkMarshal MakeInterop(this ILink iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// The table pointer is read from LinkMethodsTable on each call, so the native side
			// always receives that static field's current value.
			temp.SetInteropValues(handle, LinkMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same steps, with LinkChainMethodsTable and LinkChainMarshal.
		/// </summary>
		public static LinkChainMarshal MakeInterop(this ILinkChain iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinkChainMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkChainMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The chain enumerator's table is separate from LinkChainMethodsTable. An object reached
		/// through ILinkChainEnumerator gets the enumerator table.
		/// </summary>
		public static LinkChainEnumeratorMarshal MakeInterop(this ILinkChainEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinkChainEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkChainEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Applies to objects typed as ILinkChainCollection; the cast and handle rules match the
		/// first overload.
		/// </summary>
		public static LinkChainCollectionMarshal MakeInterop(this ILinkChainCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinkChainCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkChainCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// A second call on the same enumerator object skips allocation when its instance already
		/// reads nonzero.
		/// </summary>
		public static LinkChainCollectionEnumeratorMarshal MakeInterop(this ILinkChainCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinkChainCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkChainCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Writes LinkChainElementMethodsTable's pointer and wraps the block in a
		/// LinkChainElementMarshal.
		/// </summary>
		public static LinkChainElementMarshal MakeInterop(this ILinkChainElement iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinkChainElementMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinkChainElementMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// ILinks has its own table, separate from ILink's. The plural interface is a distinct
		/// overload, not an alias.
		/// </summary>
		public static LinksMarshal MakeInterop(this ILinks iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinksMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinksMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with LinksEnumeratorMethodsTable.
		/// </summary>
		public static LinksEnumeratorMarshal MakeInterop(this ILinksEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LinksEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LinksEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The handle given to SetInteropValues keeps the object alive for the garbage collector
		/// only if it came from the Alloc branch, since a Normal GCHandle roots its target.
		/// </summary>
		public static LoopCallableMarshal MakeInterop(this ILoopCallable iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, LoopCallableMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new LoopCallableMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Marshals a logger object through ManagedAssemblyLoggerMethodsTable. It fails with
		/// InvalidCastException if the implementation is not a BaseInterfaceImpl.
		/// </summary>
		public static ManagedAssemblyLoggerMarshal MakeInterop(this IManagedAssemblyLogger iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ManagedAssemblyLoggerMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ManagedAssemblyLoggerMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence for IManagedAssemblyTerminator. A new marshal object is returned each
		/// call.
		/// </summary>
		public static ManagedAssemblyTerminatorMarshal MakeInterop(this IManagedAssemblyTerminator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ManagedAssemblyTerminatorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ManagedAssemblyTerminatorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Message-group objects use MessageGroupMethodsTable. Their collection and enumerator
		/// overloads below use their own tables.
		/// </summary>
		public static MessageGroupMarshal MakeInterop(this IMessageGroup iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MessageGroupMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MessageGroupMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Writes MessageGroupCollectionMethodsTable's pointer. A later call through a different
		/// overload on the same object would replace it.
		/// </summary>
		public static MessageGroupCollectionMarshal MakeInterop(this IMessageGroupCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MessageGroupCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MessageGroupCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with the message-group collection enumerator table.
		/// </summary>
		public static MessageGroupCollectionEnumeratorMarshal MakeInterop(this IMessageGroupCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MessageGroupCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MessageGroupCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// IMsg and IMsgDescription are separate overloads with separate tables, chosen by the
		/// declared type of the argument.
		/// </summary>
		public static MsgMarshal MakeInterop(this IMsg iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The copy step destroys the previous contents first, so the block must already be in a
		/// state DestroyStructure accepts.
		/// </summary>
		public static MsgDescriptionMarshal MakeInterop(this IMsgDescription iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgDescriptionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgDescriptionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with MsgDescriptionCollectionMethodsTable and its marshal type.
		/// </summary>
		public static MsgDescriptionCollectionMarshal MakeInterop(this IMsgDescriptionCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgDescriptionCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgDescriptionCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Enumerator for message-description collections. It reuses a nonzero instance and
		/// allocates only when instance is zero.
		/// </summary>
		public static MsgDescriptionCollectionEnumeratorMarshal MakeInterop(this IMsgDescriptionCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgDescriptionCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgDescriptionCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with MsgParamsMethodsTable.
		/// </summary>
		public static MsgParamsMarshal MakeInterop(this IMsgParams iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgParamsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgParamsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The enumerator over message parameters uses MsgParamsEnumeratorMethodsTable, distinct
		/// from the one for IMsgParams.
		/// </summary>
		public static MsgParamsEnumeratorMarshal MakeInterop(this IMsgParamsEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, MsgParamsEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new MsgParamsEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Each call wraps the text in a new DrasazoString, so two calls with equal text produce
		/// separate objects rather than sharing one.
		/// </summary>
		public static StringMarshal MakeInteropString(this string str)
		{
			// Only the new wrapper object is marshaled. The string itself is held by the
			// DrasazoString, and each call allocates a new wrapper and, through it, a new handle.
			IString String = new DrasazoString(str);
			// The local is declared as IString, so this binds to MakeInterop(IString) below and
			// the String method table is used, whatever else DrasazoString implements.
			return MakeInterop(String);
		}
		/// <summary>
		/// Callers holding an existing IString use this directly; MakeInteropString also ends here.
		/// </summary>
		public static StringMarshal MakeInterop(this IString iface)
		{
			// As in the other overloads, a null iface or a non-BaseInterfaceImpl implementation
			// fails here or on the next line.
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			// StringMethodsTable.interopTablePtr is paired with the handle, in the same order of
			// steps as the other overloads.
			temp.SetInteropValues(handle, StringMethodsTable.interopTablePtr);
			// This is the only overload here that passes false. StructureToPtr overwrites the
			// block without calling DestroyStructure first, so whatever the old contents
			// referenced is not released by this call.
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, false);

			return new StringMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Generic object collections use ObjectCollectionMethodsTable; otherwise the steps match
		/// the first overload.
		/// </summary>
		public static ObjectCollectionMarshal MakeInterop(this IObjectCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjectCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjectCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with the object-collection enumerator table.
		/// </summary>
		public static ObjectCollectionEnumeratorMarshal MakeInterop(this IObjectCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjectCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjectCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// IObjectExt objects get ObjectExtMethodsTable. A class also implementing ICoreObject gets
		/// that other table if passed through the ICoreObject overload instead.
		/// </summary>
		public static ObjectExtMarshal MakeInterop(this IObjectExt iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjectExtMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjectExtMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with ObjectExtCollectionMethodsTable.
		/// </summary>
		public static ObjectExtCollectionMarshal MakeInterop(this IObjectExtCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjectExtCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjectExtCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// A fresh marshal wraps the block on each call; earlier marshals from this object are not
		/// reused or returned.
		/// </summary>
		public static ObjectExtCollectionEnumeratorMarshal MakeInterop(this IObjectExtCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjectExtCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjectExtCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Object paths, their enumerators, collections and entries each map to their own table in
		/// the overloads through ObjPathEntry.
		/// </summary>
		public static ObjPathMarshal MakeInterop(this IObjPath iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjPathMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjPathMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with ObjPathEnumeratorMethodsTable.
		/// </summary>
		public static ObjPathEnumeratorMarshal MakeInterop(this IObjPathEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjPathEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjPathEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with ObjPathCollectionMethodsTable.
		/// </summary>
		public static ObjPathCollectionMarshal MakeInterop(this IObjPathCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjPathCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjPathCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with the enumerator table for object-path collections.
		/// </summary>
		public static ObjPathCollectionEnumeratorMarshal MakeInterop(this IObjPathCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjPathCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjPathCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Writes ObjPathEntryMethodsTable's pointer and returns an ObjPathEntryMarshal over the
		/// same block.
		/// </summary>
		public static ObjPathEntryMarshal MakeInterop(this IObjPathEntry iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ObjPathEntryMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ObjPathEntryMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// IParams and ISqlParams are distinct overloads with distinct tables, even though both
		/// concern parameters.
		/// </summary>
		public static ParamsMarshal MakeInterop(this IParams iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ParamsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ParamsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with ParamsEnumeratorMethodsTable.
		/// </summary>
		public static ParamsEnumeratorMarshal MakeInterop(this IParamsEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ParamsEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ParamsEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with ParamsCollectionMethodsTable.
		/// </summary>
		public static ParamsCollectionMarshal MakeInterop(this IParamsCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ParamsCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ParamsCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with the enumerator table for parameter collections.
		/// </summary>
		public static ParamsCollectionEnumeratorMarshal MakeInterop(this IParamsCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, ParamsCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new ParamsCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Objects passed as ISqlParams get SqlParamsMethodsTable, not the IParams table, even if
		/// they implement both.
		/// </summary>
		public static SqlParamsMarshal MakeInterop(this ISqlParams iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, SqlParamsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new SqlParamsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StateInfoMethodsTable.
		/// </summary>
		public static StateInfoMarshal MakeInterop(this IStateInfo iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StateInfoMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StateInfoMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// IStates, IStatesGroup and IStatesGroups are three separate overloads with three separate
		/// tables.
		/// </summary>
		public static StatesMarshal MakeInterop(this IStates iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StatesMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StatesMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StatesGroupMethodsTable.
		/// </summary>
		public static StatesGroupMarshal MakeInterop(this IStatesGroup iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StatesGroupMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StatesGroupMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StatesGroupEnumeratorMethodsTable.
		/// </summary>
		public static StatesGroupEnumeratorMarshal MakeInterop(this IStatesGroupEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StatesGroupEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StatesGroupEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StatesGroupsMethodsTable.
		/// </summary>
		public static StatesGroupsMarshal MakeInterop(this IStatesGroups iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StatesGroupsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StatesGroupsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with the enumerator table for IStatesGroups.
		/// </summary>
		public static StatesGroupsEnumeratorMarshal MakeInterop(this IStatesGroupsEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StatesGroupsEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StatesGroupsEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Collections of strings use StringCollectionMethodsTable and, unlike the IString
		/// overload, destroy the old block contents before copying.
		/// </summary>
		public static StringCollectionMarshal MakeInterop(this IStringCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StringCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StringCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StringCollectionEnumeratorMethodsTable.
		/// </summary>
		public static StringCollectionEnumeratorMarshal MakeInterop(this IStringCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StringCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StringCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StringTableMethodsTable.
		/// </summary>
		public static StringTableMarshal MakeInterop(this IStringTable iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StringTableMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StringTableMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with StringTableEnumeratorMethodsTable.
		/// </summary>
		public static StringTableEnumeratorMarshal MakeInterop(this IStringTableEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, StringTableEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new StringTableEnumeratorMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with TransactExecMethodsTable. The cast rule still limits it to
		/// BaseInterfaceImpl subclasses.
		/// </summary>
		public static TransactExecMarshal MakeInterop(this ITransactExec iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, TransactExecMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new TransactExecMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with UiComponentsEventsMethodsTable.
		/// </summary>
		public static UiComponentsEventsMarshal MakeInterop(this IUiComponentsEvents iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, UiComponentsEventsMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new UiComponentsEventsMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with UiComponentsFactoryMethodsTable.
		/// </summary>
		public static UiComponentsFactoryMarshal MakeInterop(this IUiComponentsFactory iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, UiComponentsFactoryMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new UiComponentsFactoryMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// Same sequence, with UuidCollectionMethodsTable.
		/// </summary>
		public static UuidCollectionMarshal MakeInterop(this IUuidCollection iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, UuidCollectionMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new UuidCollectionMarshal(temp.InteropPtr, false);
		}
		/// <summary>
		/// The last overload. It writes the UUID-collection enumerator table and returns its
		/// marshal, following the same cast, handle, set, copy and wrap order as every other
		/// MakeInterop here.
		/// </summary>
		public static UuidCollectionEnumeratorMarshal MakeInterop(this IUuidCollectionEnumerator iface)
		{
			var temp = (BaseInterfaceImpl)iface;

			IntPtr handle = temp.Interop.instance;
			if (handle == IntPtr.Zero)
				handle = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(iface);

			temp.SetInteropValues(handle, UuidCollectionEnumeratorMethodsTable.interopTablePtr);
			System.Runtime.InteropServices.Marshal.StructureToPtr(temp.Interop, temp.InteropPtr, true);

			return new UuidCollectionEnumeratorMarshal(temp.InteropPtr, false);
		}
	}
}
