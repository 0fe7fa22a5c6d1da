namespace GarriVel.Keypad.Controller
{
    partial class ControllerMainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ControllerMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 284, 262 );
            this.Name = "ControllerMainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Keypad Controller";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler( this.load );
            this.Activated += new System.EventHandler( this.activated );
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.closing );
            this.ResumeLayout( false );
        }
    }
}
