/*
 * Declares the storage contract that QAnywhere client code works through. Beans are written or
 * removed by object or by a Filter with positional ? parameters, read whole or as values, scalars
 * or bytes, and watched through listeners.
 */
using System;
using System.Collections;

namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// Stores beans and finds them again. Each call runs in a transaction of its own.
	/// </summary>
	internal interface BeanRepository
	{
		void Add(object obj);
		void Update(object obj);
		/// <summary>
		/// Each property in propsToUpdate is set to the expression at the same index. The
		/// expressions' ? marks take exprParamz, while paramz fill the filter; in the tests Qty + ?
		/// with 10 turns a Qty of 5 into 15.
		/// </summary>
		void Update(string[] propsToUpdate, string[] exprs, object[] exprParamz, Filter srchFilter, object[] paramz);
		void Upsert(object obj);
		void Remove(object obj);
		void Remove(Filter srchFilter, object[] paramz);
		void CustomStatement(string sql, object[] paramz, bool isQuery);
		IEnumerator GetAll();
		IEnumerator GetByFilter(Filter filter, object[] paramz);
		void Get(Object obj);
		object GetFirstByFilter(Filter filter, object[] paramz);
		IEnumerator GetValues(string valueExpr, Filter filter, object[] paramz, bool distinct);
		object GetScalar(string valueExpr, Filter filter, object[] paramz);
		long GetBytes(string valueExpr, Filter filter, Object[] paramz, long offset, long length, byte[] dest);
		Filter GetSubSelect(Filter filter, object[] paramz, string compColumn, string inColumn, int inColumnOwner, bool notIn);
		object[] ExtractValues(FilterByKeys filter, object obj);
		void AddChangeListener(ChangeListener listener);
		void AddVetoableChangeListener(VetoableChangeListener listener);
	}
}
