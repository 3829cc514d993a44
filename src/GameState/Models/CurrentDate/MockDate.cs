/*
 * Holds a chosen calendar date behind the same interface as the clock-based date, so a caller can
 * fix any day and step it forward one day at a time.
 */
using System;
using UnityEngine;

namespace GameState.Models.CurrentDate
{
    public class MockDate : IDate
    {
        private DateTime _date;

		public MockDate(int year, int month, int day)
        {
            // DateTime throws if the year, month and day do not form a real date.
            _date = new DateTime(year, month, day);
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

        public void AddDay()
        {
            // AddDays rolls over month and year ends.
            _date = _date.AddDays(1);
        }

        public DateTime GetDate()
        {
            return new DateTime(Year, Month, Day);
        }
    }
}
