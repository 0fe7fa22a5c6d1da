using System.ComponentModel;
using System.Windows.Media;

namespace GarriVel.GalraLix.Tools
{
    public delegate void ColorChangedEventHandler(Color primaryColor, Color secondaryColor);

    /// <summary>One step of a zone's lighting: a colour, a morph or a pulse between two colours;
    /// the editor's step button follows its Color1.</summary>
    public class Action : INotifyPropertyChanged
    {
        private Color color1;

        public Action(int id, ActionEnum type, Color color1, Color color2, int tempo, DurationEnum duration)
        {
            ID = id;
            SetData(type, color1, color2, tempo, duration);
        }

        public int ID { get; set; }
        public ActionEnum Type { get; set; }
        public Color Color1
        {
            get { return color1; }
            set
            {
                color1 = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Color1"));
            }
        }

        public Color Color2 { get; set; }
        public int Tempo { get; private set; }
        public DurationEnum Duration { get; set; }

        public void SetData(ActionEnum type, Color color1, Color color2, int tempo, DurationEnum duration)
        {
            Type = type;
            Color1 = color1;
            Color2 = color2;
            Tempo = tempo;
            Duration = duration;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Action Duplicate()
        {
            return new Action(ID, Type, Color1, Color2, Tempo, Duration);
        }
    }
}
