/*
 * Shows the first layout and, when its goNext button is clicked, starts MainActivity and finishes
 * itself.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;

namespace DemoApp
{
    [Activity(Theme = "@style/AppTheme.NoActionBar")]
    public class FirstActivity : Android.Support.V7.App.AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.first);

          
            var btn = FindViewById<Button>(Resource.Id.goNext);
            btn.Click += Btn_Click;
           
         
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
            // Finishing removes this activity from the back stack, so pressing Back in
            // MainActivity does not return here.
            this.Finish();
        }
    }
}
