/*
 * Supplies the calendar date from the local clock, read once when the object is created and never
 * updated afterwards.
 */
using System;

namespace GameState.Models.CurrentDate
{
    public class DailyDate : IDate
    {
        private DateTime _date;

        public DailyDate()
        {
            _date = DateTime.Now;
        }

        public int Year
        {
            get { return _date.Year; }
        }

        public int Month
        {
            get { return _date.Month; }
        }

        public int Day
        {
            get { return _date.Day; }
        }
    }

}
