/*
 * BindableBase gives view models a PropertyChanged event and a SetProperty helper that stores a
 * new value and raises the event only when the value actually differs. BindableProperty<T> wraps
 * one value whose setter goes through that helper, so each wrapper can be bound and observed on
 * its own. PropertySupport turns a lambda such as () => Count into the string "Count", and the
 * expression overloads use it to name the property. A static helper also records a UI telemetry
 * event for a view name.
 */
using talnenia.Common;
using talnenia.Controller;
using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;
using System.Threading;
using System.Media;

namespace SMCommon
{
	public abstract class BindableBase : INotifyPropertyChanged
	{
		private PropertyChangedEventHandler propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// The loop makes subscribing safe across threads. It snapshots the delegate,
				// combines the new handler into it, and CompareExchange stores the result only if
				// the field still holds that snapshot. If another thread changed the field first,
				// it retries with the value returned, so no handler is lost.
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					// When the last handler is removed, Delegate.Remove yields null, so
					// OnPropertyChanged then skips raising. Removing a handler that was never
					// added leaves the list unchanged.
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BindableBase()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			// object.Equals also handles nulls, so null replaced by null returns false without an
			// event. Example: storage 5 and value 5 gives false and no event; value 6 sets storage
			// to 6, raises, and returns true.
			if (object.Equals(storage, value))
			{
				return false;
			}
			storage = value;
			// Storage is assigned before raising, so handlers that read the property see the new
			// value.
			OnPropertyChanged(propertyName);
			return true;
		}

		protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
		{
			return SetProperty(ref storage, value, PropertySupport.ExtractPropertyName(propertyExpression));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// A local copy keeps a concurrent unsubscribe from nulling the delegate between the
			// null check and the call.
			PropertyChangedEventHandler handler = propertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			string text = PropertySupport.ExtractPropertyName(propertyExpression);
			OnPropertyChanged(text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void OnViewChangedTelemetry(string viewName)
		{
			TelemetryController.RecordTelemetryEvent(TelemetrySource.SystemMechanic, TelemetryEventTypes.UIEvent, viewName, TelemetryLogLevels.Basic);
		}
	}

	public class BindableProperty<T> : BindableBase
	{
		private T storedValue;

		private string name;

		public T Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return storedValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The event carries this string-table entry rather than the Name field, so every
				// instance reports the same property name to listeners.
				SetProperty(ref storedValue, value, SMCommon.StringTable.Get(1314));
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				name = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BindableProperty(T value, [CallerMemberName] string propertyName = "")
		{
			storedValue = value;
			Name = propertyName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BindableProperty([CallerMemberName] string propertyName = "")
		{
			storedValue = default(T);
			Name = propertyName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BindableProperty<T> Prepare(T value, [CallerMemberName] string propertyName = "")
		{
			return new BindableProperty<T>(value, propertyName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BindableProperty<T> Prepare([CallerMemberName] string propertyName = "")
		{
			return new BindableProperty<T>(default(T), propertyName);
		}
	}

	public static class PropertySupport
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			// The checks run in order: null expression, body not a member access, member not a
			// property, static getter. Example: () => Count returns "Count", while () =>
			// GetCount() fails the member-access check.
			if (propertyExpression == null)
			{
				throw new ArgumentNullException(SMCommon.StringTable.Get(1328));
			}
			MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
			if (memberExpression == null)
			{
				throw new ArgumentException(SMCommon.StringTable.Get(1368), SMCommon.StringTable.Get(1328));
			}
			PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
			if (propertyInfo == null)
			{
				throw new ArgumentException(SMCommon.StringTable.Get(1470), SMCommon.StringTable.Get(1328));
			}
			if (propertyInfo.GetMethod.IsStatic)
			{
				throw new ArgumentException(SMCommon.StringTable.Get(1586), SMCommon.StringTable.Get(1328));
			}
			return memberExpression.Member.Name;
		}
	}
}
