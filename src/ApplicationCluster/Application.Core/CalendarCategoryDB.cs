/*
 * Provides create, read, update and delete for calendar categories to remote callers. Each method
 * opens its own access by DB.AccessName, calls the generic EntityDao for CalendarCategory and
 * disposes the access when it returns, so no connection or state is kept between calls.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Calendar;

namespace PELDEBEX.ServerCluster.Application{
	public class CalendarCategoryDB: MarshalByRefObject, ICalendarCategoryDB{
		public CalendarCategory Read(Guid id){
			using(Access access = Access.NewAccess(DB.AccessName)){
				return EntityDao<CalendarCategory>.Read(access, id);
			}
		}
		
		public IList<CalendarCategory> ReadAll(){
			using(Access access = Access.NewAccess(DB.AccessName)){
				return EntityDao<CalendarCategory>.LoadAll(access, 120);
			}
		}
		public Guid Insert(CalendarCategory item){
			using(Access access = Access.NewAccess(DB.AccessName)){
				return EntityDao<CalendarCategory>.Insert(access, item);
			}
		}
		
		/// <summary>
		/// Hands back the same object that was passed in, not a copy read back from the database.
		/// </summary>
		public CalendarCategory Update(CalendarCategory item){
			using(Access access = Access.NewAccess(DB.AccessName)){
				EntityDao<CalendarCategory>.Update(access, item);
				return item;
			}
		}
		
		public void Delete(CalendarCategory item){
			using(Access access = Access.NewAccess(DB.AccessName)){
				EntityDao<CalendarCategory>.Delete(access, item);
			}
		}
		
		public override object InitializeLifetimeService(){
			//persist indefinitely
			return null;
		}
	}
}
