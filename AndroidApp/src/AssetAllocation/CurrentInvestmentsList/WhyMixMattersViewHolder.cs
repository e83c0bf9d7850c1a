/*
 * Builds the WhyMixMatters row. Inflate records whether a white background is wanted, creates the
 * row from its layout and passes it to the constructor. The constructor applies the background,
 * makes the inner layout visible, fills in the title and sends taps on the whole row to the view
 * model.
 */
using Android.Graphics;
using Android.Views;
using AndroidApp.Resources;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation;
using Shared.Source.Util.Extensions;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    public class WhyMixMattersViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Static, so all instances share it. Inflate sets it just before constructing, so the
        /// constructor reads the value from the latest Inflate call.
        /// </summary>
        private static bool _showWhiteBackGround;
        
        public static WhyMixMattersViewHolder Inflate(ViewGroup parent, CurrentInvestmentsViewModel viewModel, bool showWhiteBackGround)
        {
            _showWhiteBackGround = showWhiteBackGround;
            
            var itemView = LayoutInflater.From(parent.Context)
                                         .Inflate(Resource.Layout.fragment_current_investments_list_why_mix_matters_row, 
                                                                 parent, 
                                                                 false);

            return new WhyMixMattersViewHolder(itemView, viewModel);
        }

        private WhyMixMattersViewHolder(View itemView, CurrentInvestmentsViewModel viewModel) : base(itemView)
        {
            // When the flag is false, the row keeps the background defined in its layout.
            if (_showWhiteBackGround)
            {
                itemView.SetBackgroundColor(Color.White);
            }
            
            itemView.SetOnClickListener(new ViewClickListener(viewModel.HandleWhyMixMattersPressed));
            
            var linearLayout = itemView.FindViewById<LinearLayoutCompat>(Resource.Id.why_mix_matters_linear_layout);
            linearLayout.Visibility = ViewStates.Visible;

            var whyMixMatters = itemView.FindViewById<AppCompatTextView>(Resource.Id.why_mix_matters_action_item_text_view);
            // The title comes from a static property of the view model, so it does not depend on
            // the viewModel instance passed in.
            whyMixMatters.Let(it => it.Text = CurrentInvestmentsViewModel.WhyMixMattersTitle);
        }

    }
}
