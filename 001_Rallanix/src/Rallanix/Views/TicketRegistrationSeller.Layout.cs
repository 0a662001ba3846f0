/*
 * Builds the seller ticket-registration page in code. InitializeComponent lays out a coloured
 * title bar above a scrolling body, and GenerateSellerForm supplies that body as an eight-row
 * grid: a photo tile, a purchase date, a branch, a ticket number, product entry, a product summary
 * and a send button. Every control gets its data and commands through bindings to property paths
 * on the inherited BindingContext, so this code keeps no form state of its own. Colours and styles
 * come from the static Resource helper while the page is built, so they are copied once rather
 * than tracked as dynamic resources.
 */
using FFImageLoading.Forms;
using Rallanix.Control;
using Rallanix.Views.Template;
using Xamarin.Forms;

namespace Rallanix.Views
{
    public partial class TicketRegistrationSeller : ContentPage
    {
        // The app's colours and styles live in merged Source dictionaries, which the Resources
        // indexer does not search (it throws); TryGetValue does.
        private static object Resource(string key) => App.Current.Resources.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Builds the visual tree once. A two-row grid puts the title bar in its Auto first row and
        /// the form from GenerateSellerForm in the remaining row, and the whole grid sits in a
        /// ScrollView inside a BaseLayout that becomes the page Content. The title bar has a
        /// 20-unit column for the right-aligned icon and a star column for the title. The layout,
        /// icon and title label are also stored in baseLayout, PageIcon and TitleLabel so other
        /// members can reach them. A missing style key only leaves Style null through the as cast,
        /// but a missing colour key makes Resource return null and the (Color) unboxing cast
        /// throws.
        /// </summary>
        private void InitializeComponent()
        {
            var gridTable =
                    new Grid {
                        RowSpacing = 0,
                        RowDefinitions = {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition()
                        }
                    };

            var menu =
                    new Grid {
                        ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(20) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
                        Padding = new Thickness(10),
                        BackgroundColor = (Color)Resource("Secondary")
                    };

            var image =
                    new Image {
                        StyleId = "PageIcon",
                        Source = "registro_ticket.png",
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End
                    };
            Grid.SetColumn(image, 0);
            menu.Children.Add(image);

            var label =
                    new Label {
                        StyleId = "TitleLabel",
                        Style = Resource("ParagraphBold") as Style,
                        Text = Resx.AppResources.TicketRegistration,
                        TextColor = Color.White,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
            Grid.SetColumn(label, 1);
            menu.Children.Add(label);
            gridTable.Children.Add(menu);

            var tableView = GenerateSellerForm();
            Grid.SetRow(tableView, 1);
            gridTable.Children.Add(tableView);

            var layout =
                    new BaseLayout {
                        StyleId = "baseLayout",
                        Body = new ScrollView {
                            Content = gridTable
                        }
                    };

            baseLayout = layout;
            PageIcon = image;
            TitleLabel = label;

            this.Content = layout;
        }

        /// <summary>
        /// Returns the grid that InitializeComponent places in its second row. It creates new
        /// controls on every call and connects each one to data only by binding path.
        /// </summary>
        private Grid GenerateSellerForm() {

            #region Seller
            // Has eight Auto rows, one per section in order: 0 photo, 1 hint text, 2 purchase
            // date, 3 branch, 4 ticket number, 5 product entry grid, 6 summary, 7 send button. A
            // new section needs a row here and a shift of the later Grid.SetRow indexes.
            var gridSeller = 
                        new Grid {
                            RowDefinitions = {
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto},
                                new RowDefinition { Height = GridLength.Auto}
                            },
                            Padding = new Thickness(0, 15)
                        };

            #region Picture
            // The tile is a fixed 180 by 180 square centred in row 0. CornerRadius 15 together
            // with IsClippedToBounds clips the photo to the rounded corners, and zero padding lets
            // the picture fill the whole tile.
            var frameContentPicture =
                                new Frame {
                                    Padding = new Thickness(0),
                                    CornerRadius = (float)15,
                                    HasShadow = false,
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.Center,
                                    WidthRequest = 180,
                                    HeightRequest = 180,
                                    BackgroundColor = (Color)Resource("BackGroundGray"),
                                    Margin = new Thickness(15),
                                    IsClippedToBounds = true
                                };
            Grid.SetRow(frameContentPicture, 0);

            // The recognizer is attached to the Frame, so the whole tile is the tap target for
            // TakePhotoCommand on the BindingContext.
            var takePicture = new TapGestureRecognizer();
            takePicture.SetBinding(TapGestureRecognizer.CommandProperty, new Xamarin.Forms.Binding("TakePhotoCommand"));
            frameContentPicture.GestureRecognizers.Add(takePicture);

            // Uses one star row, so the upload icon, the hint label and the photo all share cell
            // 0,0 and overlap, with later children drawn above earlier ones.
            var gridPicture =
                                new Grid {
                                    RowDefinitions = {
                                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                    }
                                };
            // The placeholder icon is centred vertically in the cell and lifted by a 15-unit
            // bottom margin.
            var imageUpload =
                                new Image {
                                    Margin = new Thickness(0, 0, 0, 15),
                                    Source = "ico_upload.png",
                                    VerticalOptions = LayoutOptions.CenterAndExpand
                                };

            gridPicture.Children.Add(imageUpload);

            // The hint text is pinned to the bottom of the tile by VerticalOptions End and a
            // 15-unit bottom margin.
            var labelPictureIsEmpty =
                                new Label {
                                    Text = Resx.AppResources.TicketPhoto,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalOptions = LayoutOptions.End,
                                    Margin = new Thickness(0, 0, 0, 15),
                                    Style = Resource("Paragraph") as Style,
                                    TextColor = (Color)Resource("CameraGray"),
                                    HorizontalOptions = LayoutOptions.CenterAndExpand
                                };

            gridPicture.Children.Add(labelPictureIsEmpty, 0, 0);

            // This image is added last, so it covers the icon and hint when it is visible.
            // DownsampleToViewSize decodes the picture near the tile's size rather than at full
            // resolution, and AspectFill crops it to fill the square.
            var picture =
                                new CachedImage {
                                    DownsampleToViewSize = true,
                                    Aspect = Aspect.AspectFill
                                };
            picture.SetBinding(CachedImage.SourceProperty, "Source");
            // Visibility follows the BindingContext's Photo property, so whatever Photo holds
            // decides whether the photo hides the placeholder. The image itself comes from Source.
            picture.SetBinding(VisualElement.IsVisibleProperty, "Photo");

            gridPicture.Children.Add(picture, 0, 0);

            frameContentPicture.Content = gridPicture;

            gridSeller.Children.Add(frameContentPicture);
            #endregion

            #region Label

            // This is the row 1 hint under the tile, using the TakePhoto resource string.
            var titleRegisterTicket =
                                new Label {
                                    Text = Resx.AppResources.TakePhoto,
                                    Style = Resource("Paragraph2") as Style,
                                    TextColor = (Color)Resource("Gray2")
                            };
            Grid.SetRow(titleRegisterTicket, 1);
            gridSeller.Children.Add(titleRegisterTicket);

            #endregion

            #region DateOfPurchase CustomFormView
            // Purchase date field. Field receives the whole DateOfPurchase object, while Date and
            // ShowMessage follow its Value and ShowRequired members, so the view model must keep
            // those member names.
            var dateOfPurchase =
                                new Template.Entry.CustomDateFormView {
                                    Margin = new Thickness(15, 0),
                                    LabelColor = (Color)Resource("Gray2"),
                                    FieldColor = (Color)Resource("ButtonGray"),
                                    AlertMessageColor = (Color)Resource("Secondary")
                                };
            dateOfPurchase.SetBinding(Template.Entry.CustomDateFormView.FieldProperty, "DateOfPurchase");
            dateOfPurchase.SetBinding(Template.Entry.CustomDateFormView.DateProperty, "DateOfPurchase.Value");
            dateOfPurchase.SetBinding(Template.Entry.CustomDateFormView.ShowMessageProperty, "DateOfPurchase.ShowRequired");
            Grid.SetRow(dateOfPurchase, 2);

            gridSeller.Children.Add(dateOfPurchase);
            #endregion
         
            #region Branch

            // Branch picker. Its items come from Branches, and Field and ShowMessage follow the
            // same Branch and ShowRequired pattern as the date.
            var branchFormView =
                            new Template.Entry.PickerSearchFormView {
                                Margin = new Thickness(15, 0),
                                LabelColor = (Color)Resource("Gray2"),
                                FieldColor = (Color)Resource("ButtonGray"),
                                AlertMessageColor = (Color)Resource("Secondary")
                            };
            branchFormView.SetBinding(Template.Entry.PickerSearchFormView.FieldProperty, "Branch");
            branchFormView.SetBinding(Template.Entry.PickerSearchFormView.ItemsProperty, "Branches");
            branchFormView.SetBinding(Template.Entry.PickerSearchFormView.ShowMessageProperty, "Branch.ShowRequired");
            // Only SelectedItem is given an explicit TwoWay mode, so a choice made in the picker
            // is written back to Branch.Value.
            branchFormView.SetBinding(Template.Entry.PickerSearchFormView.SelectedItemProperty, "Branch.Value", BindingMode.TwoWay);
            Grid.SetRow(branchFormView, 3);

            gridSeller.Children.Add(branchFormView);
            #endregion
            #region TicketNumber
            // Ticket number entry. Its Text follows TicketNumber.Value with whatever default mode
            // EntryFormView declares, because no mode is set here.
            var ticketNumberFormView =
                            new Template.Entry.EntryFormView {
                                Margin = new Thickness(15, 0),
                                LabelColor = (Color)Resource("Gray2"),
                                FieldColor = (Color)Resource("ButtonGray"),
                                AlertMessageColor = (Color)Resource("Secondary")
                            };
            ticketNumberFormView.SetBinding(Template.Entry.EntryFormView.FieldProperty, "TicketNumber");
            ticketNumberFormView.SetBinding(Template.Entry.EntryFormView.TextProperty, "TicketNumber.Value");
            ticketNumberFormView.SetBinding(Template.Entry.EntryFormView.ShowMessageProperty, "TicketNumber.ShowRequired");
            Grid.SetRow(ticketNumberFormView, 4);

            gridSeller.Children.Add(ticketNumberFormView);
            #endregion
            #endregion
            #region products
            // This nested grid goes in the form's row 5. It has four Auto rows and two columns
            // with no width given, which default to equal star widths, so the code and quantity
            // entries split the width in half. The side padding of 15 matches the 15-unit side
            // margins of the fields above.
            var gridProduct =
                    new Grid {
                        RowDefinitions = {
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto}
                        },
                        ColumnDefinitions = {
                            new ColumnDefinition { },
                            new ColumnDefinition { }
                        },
                        Padding = new Thickness (15,0,15,10)
                    };
            Grid.SetRow(gridProduct, 5);

            var titleProduct =
                        new Label {
                            Text = "Producto participante",
                            Style = Resource("Paragraph2") as Style
                        };
            Grid.SetRow(titleProduct, 0);
            // The section title spans both columns.
            Grid.SetColumnSpan(titleProduct, 2);

            gridProduct.Children.Add(titleProduct);

            // Product picker, wired like the branch picker: items come from Products, and the
            // selection is written back TwoWay to Product.Value. It has no margin of its own
            // because gridProduct's padding supplies the side inset.
            var productFiltered =
                        new Template.Entry.PickerSearchFormView {
                            LabelColor = (Color)Resource("Gray2"),
                            FieldColor = (Color)Resource("ButtonGray"),
                            AlertMessageColor = (Color)Resource("Secondary")
                        };
            productFiltered.SetBinding(Template.Entry.PickerSearchFormView.FieldProperty, "Product");
            productFiltered.SetBinding(Template.Entry.PickerSearchFormView.ItemsProperty, "Products");
            productFiltered.SetBinding(Template.Entry.PickerSearchFormView.ShowMessageProperty, "Product.ShowRequired");
            productFiltered.SetBinding(Template.Entry.PickerSearchFormView.SelectedItemProperty, "Product.Value", BindingMode.TwoWay);
            Grid.SetRow(productFiltered, 1);
            Grid.SetColumnSpan(productFiltered, 2);

            gridProduct.Children.Add(productFiltered);

            // Product code entry, bound to ProductNumber and placed in row 2, column 0.
            var productCode =
                        new Template.Entry.EntryFormView {
                            LabelColor = (Color)Resource("Gray2"),
                            FieldColor = (Color)Resource("ButtonGray"),
                            AlertMessageColor = (Color)Resource("Secondary")
                        };
            productCode.SetBinding(Template.Entry.EntryFormView.FieldProperty, "ProductNumber");
            productCode.SetBinding(Template.Entry.EntryFormView.TextProperty, "ProductNumber.Value");
            productCode.SetBinding(Template.Entry.EntryFormView.ShowMessageProperty, "ProductNumber.ShowRequired");
            Grid.SetRow(productCode, 2);
            Grid.SetColumn(productCode, 0);

            gridProduct.Children.Add(productCode);

            // Quantity entry, bound to ProductAmount and placed beside the code in row 2, column
            // 1.
            var productQuantity =
                        new Template.Entry.EntryFormView {
                            LabelColor = (Color)Resource("Gray2"),
                            FieldColor = (Color)Resource("ButtonGray"),
                            AlertMessageColor = (Color)Resource("Secondary")
                        };
            productQuantity.SetBinding(Template.Entry.EntryFormView.FieldProperty, "ProductAmount");
            productQuantity.SetBinding(Template.Entry.EntryFormView.TextProperty, "ProductAmount.Value");
            productQuantity.SetBinding(Template.Entry.EntryFormView.ShowMessageProperty, "ProductAmount.ShowRequired");
            Grid.SetRow(productQuantity, 2);
            Grid.SetColumn(productQuantity, 1);
            gridProduct.Children.Add(productQuantity);

            // Add button, centred across both columns in row 3. HeightRequest depends on the
            // platform: 35 on iOS, 40 on Android and 0 for any other Device.RuntimePlatform. The
            // leading space in the text separates it from the anadir.png icon.
            var btnAddProduct =
                            new Rallanix.Control.RoundedButton {
                                ImageSource = "anadir.png",
                                TextColor = Color.White,
                                Padding = new Thickness(20, 0),
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Text = " Añadir producto",
                                Style = Resource("ParagraphBold2") as Style,
                                BackgroundColor = (Color)Resource("Primary"),
                                BorderColor = (Color)Resource("Primary"),
                                HeightRequest =
                                                (Device.RuntimePlatform == Device.iOS)
                                                ? 35
                                                : (Device.RuntimePlatform == Device.Android)
                                                    ? 40
                                                    : 0,
                            };
            Grid.SetRow(btnAddProduct, 3);
            Grid.SetColumnSpan(btnAddProduct, 2);

            // AddProductCommand comes from the BindingContext. The summary below shows only what
            // ends up in ProductRecordList.
            btnAddProduct.SetBinding(Button.CommandProperty, "AddProductCommand");

            gridProduct.Children.Add(btnAddProduct);

            gridSeller.Children.Add(gridProduct);
            #endregion

            // The summary title is not added to gridSeller directly; it becomes the first child of
            // stackResumen.
            var labelResume =
                        new Label {
                            Text = "Resumen",
                            Margin = new Thickness(15, 0),
                            TextColor = (Color)Resource("Gray2"),
                            Style = Resource("Paragraph2") as Style
                        };

            #region header resume
            // Column header for the summary table. The star widths .45, .20, .25 and .1 add up to
            // 1, so each is a share of the row width; on a 300-unit row, for example, column 0
            // gets 0.45 × 300 = 135 units. The fourth column has no header.
            var headerResume =
                        new Grid {
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(.45, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.20, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.25, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.1,   GridUnitType.Star) }
                            }
                        };
            // Children.Add(view, column, row) places this header in column 0, row 0. The next two
            // go in columns 1 and 2.
            headerResume.Children.Add(
                        new Label {
                            Text = "Código - Descripción",
                            Style = Resource("ParagraphBold3") as Style,
                        }, 0, 0);
            headerResume.Children.Add(
                        new Label {
                            Text = "Cant.",
                            HorizontalOptions = LayoutOptions.Center,
                            Style = Resource("ParagraphBold3") as Style,
                        }, 1, 0);
            headerResume.Children.Add(
                        new Label {
                            Text = "Costo Unit.",
                            HorizontalOptions = LayoutOptions.Center,
                            Style = Resource("ParagraphBold3") as Style,
                        }, 2, 0);
            #endregion

            #region last row
            // A placeholder row of dashes, hidden by default. Its DataTrigger shows it only while
            // ProductRecordList.Count is 0, which mirrors the trigger on productList, so for a
            // bound list exactly one of the two is visible. The triggers are re-evaluated only
            // when the collection reports a change to Count. The columns use .50, .20, .20 and .1
            // star shares.
            var lastRow =
                        new Grid {
                            IsVisible = false,
                            Triggers = {
                                new DataTrigger(typeof(Grid)) {Binding = new Binding("ProductRecordList.Count"), Value = "0", Setters = { new Setter { Property = Grid.IsVisibleProperty, Value = true }}}
                            },
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(.50, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.20, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.20, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.1,   GridUnitType.Star) }
                            }
                        };
            // The dashes fill columns 0 to 2, in the same positions the product rows use.
            lastRow.Children.Add(
                        new Label {
                            Text = "-",
                            Style = Resource("ParagraphBold3") as Style,
                        }, 0, 0);
            lastRow.Children.Add(
                        new Label {
                            Text = "-",
                            HorizontalOptions = LayoutOptions.Center,
                            Style = Resource("ParagraphBold3") as Style,
                        }, 1, 0);
            lastRow.Children.Add(
                        new Label {
                            Text = "-",  
                            HorizontalOptions = LayoutOptions.Center,
                            Style = Resource("ParagraphBold3") as Style,
                        }, 2, 0);
            #endregion

            #region product list
            // Holds one row for each entry of ProductRecordList. The trigger hides it while Count
            // is 0, leaving the dash placeholder in its place.
            var productList =
                        new StackLayout {
                            Triggers = {
                                new DataTrigger(typeof(StackLayout)) {Binding = new Binding("ProductRecordList.Count"), Value = "0", Setters = { new Setter { Property = StackLayout.IsVisibleProperty, Value = false }}}
                            }
                        };
            // BindableLayout builds one child per item from the template below, with no
            // virtualization, and adds or removes children when the collection reports changes.
            productList.SetBinding(BindableLayout.ItemsSourceProperty, "ProductRecordList");
            // The factory runs once for each item, so every row gets its own grid, labels and
            // separator, and Resource is looked up again for every row.
            BindableLayout.SetItemTemplate(productList, new DataTemplate(() => {
                var rowProduct =
                        new Grid {
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(.50, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.20, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.20, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(.1,   GridUnitType.Star) }
                            }
                        };
                // Each label's BindingContext is the list item, so Id, Amount and Quantity are
                // properties of the item, not of the page's view model. Column 0 shows Id under
                // "Código - Descripción".
                var label1 = new Label { Style = Resource("ParagraphBold3") as Style, };
                label1.SetBinding(Label.TextProperty, "Id");
                var label2 = new Label { Style = Resource("ParagraphBold3") as Style, HorizontalOptions = LayoutOptions.Center,};
                // Column 1 shows Amount under the "Cant." header.
                label2.SetBinding(Label.TextProperty, "Amount");
                var label3 = new Label { Style = Resource("ParagraphBold3") as Style, HorizontalOptions = LayoutOptions.Center,};
                // The third column is headed "Costo Unit." and bound to Quantity, the unit amount;
                // the text is shown as the item formats it.
                label3.SetBinding(Label.TextProperty, "Quantity");
                // The labels go in columns 0, 1 and 2 of row 0, leaving column 3 empty, just as in
                // the placeholder row.
                rowProduct.Children.Add(label1, 0, 0);
                rowProduct.Children.Add(label2, 1, 0);
                rowProduct.Children.Add(label3, 2, 0);
                // Each item renders as its row followed by a 2-unit yellow bar.
                return new StackLayout {
                    Children = {
                        rowProduct,
                        new StackLayout {
                            Spacing = 0,
                            Children = {
                                new Xamarin.Forms.Shapes.Line {
                                    // The Line sets no coordinates or stroke, so the visible bar
                                    // is its background colour filling a 2-unit-high strip.
                                    BackgroundColor = (Color)Resource("ARGYellow"),
                                    HeightRequest = 2,
                                }
                            }
                        }
                    }
                };
            }));
            #endregion

            // Summary block for row 6: the title, then a zero-spacing stack in which the yellow
            // top bar, the grey table box and the yellow bottom bar touch without gaps. Ten units
            // separate the title from that stack, and a 20-unit bottom margin separates it from
            // the send button.
            var stackResumen =
                        new StackLayout {
                            Spacing = 10,
                            Children = {
                                labelResume,
                                new StackLayout {
                                    Spacing = 0,
                                    Margin = new Thickness(0,0,0,20),
                                    Children = {
                                        new Xamarin.Forms.Shapes.Line {
                                            BackgroundColor = (Color)Resource("ARGYellow"),
                                            HeightRequest = 2,
                                        },
                                        new StackLayout {
                                            BackgroundColor = (Color)Resource("BackGroundGray"),
                                            Padding = new Thickness(15),
                                            Children = {
                                                headerResume,
                                                lastRow,
                                                productList
                                            }
                                        },
                                        new Xamarin.Forms.Shapes.Line {
                                            BackgroundColor = (Color)Resource("ARGYellow"),
                                            HeightRequest = 2,
                                        }
                                    }
                                }
                            }
                        };
            Grid.SetRow(stackResumen, 6);

            gridSeller.Children.Add(stackResumen);

            // The send button is fixed at 200 by 40 and centred in row 7.
            var btnSaveInfo =
                        new Rallanix.Control.RoundedButton {
                            TextColor = Color.White,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            HeightRequest = 40,
                            WidthRequest =  200,
                            Text = Resx.AppResources.SendData,
                            Style = Resource("ParagraphBold2") as Style,
                            BackgroundColor = (Color)Resource("Primary"),
                            BorderColor = (Color)Resource("Primary"),
                        };
            Grid.SetRow(btnSaveInfo, 7);
            // UploadFileCommand comes from the BindingContext. This layout does no checking of its
            // own, so any required-field alerts shown above come only from the view model's
            // ShowRequired values.
            btnSaveInfo.SetBinding(Button.CommandProperty, "UploadFileCommand");

            gridSeller.Children.Add(btnSaveInfo);

            return gridSeller;       
        }
    }
}
