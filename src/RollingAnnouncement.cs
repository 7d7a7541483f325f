/*
 * Stores an announcement's text with every carriage return and line feed stripped at construction,
 * together with its priority.
 */
using System.Text.RegularExpressions;

    public class RollingAnnouncement
    {
        private string _content;
        private int _priority;

        public RollingAnnouncement(string content, int priority)
        {
            _content = Regex.Replace(content, @"[\n\r]", string.Empty);
            _priority = priority;
        }

        public string Content
        {
            get { return _content; }
        }

        public int priority
        {
            get { return _priority; }
        }
    }
