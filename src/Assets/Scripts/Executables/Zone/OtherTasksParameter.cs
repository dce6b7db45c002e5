namespace Game
{
    public readonly struct OtherTasksParameter
    {
        public readonly string taskId;
        public readonly string text;
        public readonly object[] textParameters;
        public readonly bool show;

        /// <summary>
        /// Shorthand for a task text with no format arguments; textParameters is left null.
        /// </summary>
        public OtherTasksParameter(string taskId, string text, bool show) : this(taskId, text, null, show)
        {
        }

        public OtherTasksParameter(string taskId, string text, object[] textParameters, bool show)
        {
            this.taskId = taskId;
            this.text = text;
            this.textParameters = textParameters;
            this.show = show;
        }
    }
}
