using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

namespace com.calnero.core.objective
{
    /// <summary>
    /// One step of a quest as the quest data gives it: its star Price, the Rewards it pays, its
    /// Type (TaskType) and parameters. Tasks sort by Order.
    /// </summary>
    [Serializable]
    public class Task : IComparable<Task>
    {
        public int Id;
        public int Type;
        public int Order;
        public string Description;
        public ExchangeData Price = new ExchangeData(ExchangeType.SCORE, (int)ScoreType.STAR, 0);
        public List<ExchangeData> Rewards = new List<ExchangeData>();
        public List<TaskParameter> TaskParameters = new List<TaskParameter>();

        public string GetParameter(string key)
        {
            var parameter = TaskParameters.Find(p => p.Key == key);
            return parameter != null ? parameter.Value : null;
        }

        public int CompareTo(Task other)
        {
            return other == null ? 1 : Order.CompareTo(other.Order);
        }

        /// <summary>
        /// Copies the data of another task into this one (TaskFactory uses it to type a task).
        /// </summary>
        public void CopyFrom(Task other)
        {
            Id = other.Id;
            Type = other.Type;
            Order = other.Order;
            Description = other.Description;
            Price = other.Price;
            Rewards = other.Rewards;
            TaskParameters = other.TaskParameters;
        }

        public override string ToString()
        {
            return "Task " + Id;
        }
    }
}
