/*
 * Models one priced line of an order round: a price, a quantity and a discount given either as a
 * percentage or as an amount, with Total kept up to date. The setters for Price, Quantity,
 * QuantityInt and both discounts round the value to two decimals, announce the properties that
 * depend on it, and then call UpdateTotal, which writes Total through its own setter. Ddv is
 * looked up in the injected tax table by the product's tax id, and Product and Parent are live
 * references whose state the item changes. TableItemModelValidator holds the rules that
 * SelfValidate and SelfValidateProperty run through the injected Validator.
 */
using FluentValidation;
using FluentValidation.Results;
using Prism.Commands;
using PosTables.Core.Interfaces;
using PosTables.Core.Other;
using System;
using System.Diagnostics;
using System.Linq;
using Unity;
using DigiPosLang;

namespace PosTables.Core
{
    public class TableItemModel : BaseEntity, ITableItemModel, ITableItemModelDto
    {
        /// <summary>
        /// Every stored price, quantity and currency discount is rounded to this many decimals, and
        /// SignificantTruncate cuts the informational discount to the same count.
        /// </summary>
        private const int SignificantDigits = 2;
        private bool _editEnabled = false;
        private decimal _discountInCurrency;
        private int _discountInP;
        private decimal _price;
        private decimal _quantity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TableItemModelValidator _validator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITaxTable _currentTaxTable;

        public TableItemModel()
        {
            // The command is created once; RemoveSelfMethod decides at each call whether a removal
            // happens.
            RemoveSelf = new DelegateCommand(RemoveSelfMethod);
        }


        #region Validation normal way

        /// <summary>
        /// Unity fills this property when the item is resolved through the container; an item made
        /// with plain new keeps a null validator, and SelfValidate then throws a
        /// NullReferenceException.
        /// </summary>
        [Dependency]
        public TableItemModelValidator Validator
        {
            get { return _validator; }
            set
            {
                if (Equals(_validator, value)) return;
                _validator = value;
                OnPropertyChanged(nameof(Validator));

            }
        }

        /// <summary>
        /// Ddv is announced as well because its getter reads this table, so a new table can change
        /// the tax rate shown.
        /// </summary>
        [Dependency]
        public ITaxTable CurrentTaxTable
        {
            get { return _currentTaxTable; }
            set
            {
                if (Equals(_currentTaxTable, value)) return;
                _currentTaxTable = value;

                OnPropertyChanged(nameof(Ddv));
                OnPropertyChanged(nameof(CurrentTaxTable));
            }
        }
        #endregion

        /// <summary>
        /// It is good to have this auto updated.
        /// </summary>
        private decimal PriceAndQuantity
        {
            get
            {
                // Multiplies the already rounded price and quantity and rounds again, e.g. 12.50 ×
                // 3 = 37.50, and 1.99 × 0.33 = 0.6567 becomes 0.66.
                return Math.Round(Price * _quantity, SignificantDigits);
            }
        }

        private int _staffid;
        public int StaffID
        {
            get { return _staffid; }
            set
            {
                if (_staffid == value) return;
                _staffid = value;
                OnPropertyChanged(nameof(StaffID));

            }
        }

        private ITableRoundModel _parent;

        public ITableRoundModel Parent
        {
            get { return _parent; }
            set
            {
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        private bool _isSelected = false;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                // The selection rule runs before the change is announced, so listeners hear about
                // IsSelected only after OnIsSelectedChanged may have turned it back off.
                OnIsSelectedChanged();
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool EditEnabled
        {
            get { return _editEnabled; }
            set
            {
                if (_editEnabled == value) return;
                _editEnabled = value;
                OnPropertyChanged(nameof(EditEnabled));
            }
        }

        #region Dto Implementation

        private DelegateCommand _removeSelf;
        private IProductDTO _product;
        private int _productId;
        private decimal _total;

        public DelegateCommand RemoveSelf
        {
            get { return _removeSelf; }
            set
            {
                if (Equals(_removeSelf, value)) return;
                _removeSelf = value;
                OnPropertyChanged(nameof(RemoveSelf));
            }
        }


        /// <summary>
        /// I use transient reference as opposed to Id with an extra property to reduce the complexity.
        /// All DBs used for storing this ITableItemModel should take this into account and not store Product as transient.
        /// </summary>
        public IProductDTO Product
        {
            get { return _product; }
            set
            {
                if (Equals(_product, value)) return;
                _product = value;

                // Ddv depends on Product.DdvID, so a new product re-announces the tax rate.
                OnPropertyChanged(nameof(Ddv));
                OnPropertyChanged(nameof(Product));
            }
        }

        public int ProductId
        {
            get { return _productId; }
            set
            {
                if (_productId == value) return;
                _productId = value;
                OnPropertyChanged(nameof(ProductId));
            }
        }

        public decimal Price
        {
            get { return _price; }
            set
            {
                if (value != _price)
                {
                    // The check above compares the unrounded value, while the stored one is
                    // rounded half to even by Math.Round's default, so 12.345 is kept as 12.34.
                    _price = Math.Round(value, SignificantDigits);

                    OnPropertyChanged(nameof(PriceAndQuantity));
                    OnPropertyChanged(nameof(Quantity));
                    OnPropertyChanged(nameof(Total));
                    OnPropertyChanged(nameof(DiscountInformational));
                    OnPropertyChanged(nameof(QuantityInt));
                    OnPropertyChanged(nameof(Price));

                    // UpdateTotal runs after the notifications; Total's setter then announces
                    // Total and DiscountInformational again with the new value.
                    UpdateTotal();
                }
            }
        }

        public decimal Ddv
        {
            get
            {

                // First throws InvalidOperationException when no tax entry matches the product's
                // DdvID, and a null CurrentTaxTable or Product throws NullReferenceException, so
                // both must be set before Ddv or validation is read.
                return CurrentTaxTable.TaxList.First(x => x.DdvID == Product.DdvID).Ddv;
            }
        }

        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                if (decimal.Equals(_quantity, value)) return;
                _quantity = Math.Round(value, SignificantDigits);

                OnPropertyChanged(nameof(PriceAndQuantity));
                OnPropertyChanged(nameof(QuantityInt));
                OnPropertyChanged(nameof(DiscountInformational));

                OnPropertyChanged(nameof(Total));
                OnPropertyChanged(nameof(Quantity));

                // The rounded quantity is also written into the shared Product object, so anything
                // else holding that product sees it change.
                if (Product != null)
                    Product.Quantity = _quantity;

                UpdateTotal();
            }
        }

        public int QuantityInt
        {
            get
            {
                // The cast drops the fraction toward zero: 2.75 reads as 2, and -1.5 reads as -1.
                return (int)_quantity;
            }
            set
            {
                // The check uses the truncated view, so setting 2 while the quantity is 2.75
                // returns early and the fraction stays.
                if (QuantityInt == value) return;
                // Assigning through the integer view wipes any fractional quantity, so 2.75 set to
                // 3 becomes exactly 3. Quantity is announced too, so bindings to it follow.
                _quantity = value;

                if (Product != null)
                    Product.Quantity = _quantity;
                UpdateTotal();
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(QuantityInt));
            }
        }

        public int DiscountInP
        {
            get { return _discountInP; }
            set
            {
                if (_discountInP == value) return;
                _discountInP = value;
                OnPropertyChanged(nameof(Total));
                OnPropertyChanged(nameof(DiscountInformational));
                OnPropertyChanged(nameof(DiscountInP));

                UpdateTotal();
            }
        }


        public decimal DiscountInCurrency
        {
            get { return _discountInCurrency; }
            set
            {
                if (decimal.Equals(_discountInCurrency, value)) return;
                // Rounded like the price, so a discount of 4.999 is stored as 5.00.
                _discountInCurrency = Math.Round(value, SignificantDigits);
                OnPropertyChanged(nameof(Total));
                OnPropertyChanged(nameof(DiscountInformational));
                OnPropertyChanged(nameof(DiscountInCurrency));

                UpdateTotal();
            }
        }

        public decimal DiscountInformational
        {
            // Shows how much the discount took off, cut rather than rounded to two decimals. With
            // PriceAndQuantity 37.50 and Total 33.75 it is 3.75; when UpdateTotal has set Total to
            // -1 it reads 38.50.
            get { return SignificantTruncate(PriceAndQuantity - Total, SignificantDigits); }
        }

        public decimal Total
        {
            get { return _total; }
            set
            {
                if (decimal.Equals(_total, value)) return;
                // Stored as given without rounding; UpdateTotal is the writer inside this class.
                _total = value;

                OnPropertyChanged(nameof(DiscountInformational));
                OnPropertyChanged(nameof(Total));
            }
        }


        /// <summary>
        /// Picks one of four cases from the two discounts. With price 12.50 and quantity 3,
        /// PriceAndQuantity is 37.50: DiscountInP 10 alone takes off 3.75, giving 33.75;
        /// DiscountInCurrency 5 alone gives 32.50; neither leaves 37.50. The currency discount is
        /// subtracted as is, so Total drops below zero when the discount exceeds the line amount.
        /// </summary>
        public void UpdateTotal()
        {
            decimal t;

            if (DiscountInP != 0 && DiscountInCurrency == decimal.Zero)
            {
                //In this case Discount proportion is active
                t = PriceAndQuantity - Math.Round(PriceAndQuantity * ((decimal)DiscountInP / 100), SignificantDigits);
            }
            else if (DiscountInCurrency != decimal.Zero && DiscountInP == 0)
            {
                //In this case discount in normal currency is active
                t = PriceAndQuantity - DiscountInCurrency;
            }
            else if (DiscountInP == 0 && DiscountInCurrency == decimal.Zero)
            {
                t = PriceAndQuantity;
            }
            else
            {
                // Setting both discounts at once gives -1, which the validator's Total rule
                // reports as negative unless the product's own price is below zero.
                t = -1;
            }

            Total = t;
        }

        #endregion

        private void RemoveSelfMethod()
        {
            // Removal is ignored unless editing is on, and nothing happens when there is no parent
            // round.
            if (EditEnabled)
                Parent?.Remove(this);
        }

        /// <summary>
        /// Never selects the parent; it only clears the parent's selection when it differs from
        /// this item's, so deselecting one item of a selected round deselects the round.
        /// </summary>
        public void OnIsSelectedChanged()
        {
            //Propagate changes up so that the rounds can react
            //If we are in a remote order round non of the items can be selected:
            if (IsSelected && Parent?.RemoteOrder != null && !Parent.RemoteOrder.Accepted)
            {
                // The setter runs this method again with IsSelected false, so that nested call
                // still clears a selected parent; the outer setter then announces IsSelected a
                // second time.
                IsSelected = false; //Better if we go through the setter, in case of other behaviors which we might add
            }
            else if (Parent != null && Parent.IsSelected != IsSelected)
                Parent.IsSelected = false;
        }


        public static decimal SignificantTruncate(decimal num, int significantDigits)
        {
            // Math.Pow works in double, and for 2 digits the power 100 converts to decimal
            // exactly. Truncate cuts toward zero: 3.759 becomes 375.9, then 375, then 3.75, and
            // -3.759 becomes -3.75.
            decimal powerHelper = (decimal)Math.Pow(10, significantDigits);

            return Math.Truncate(num * powerHelper) / powerHelper;
        }

        public override ValidationResult SelfValidate()
        {
            // The rules read Ddv and Product.Price, so a missing tax table, tax entry or product
            // makes validation throw instead of reporting an error.
            return Validator.Validate(this);
        }

        public override ValidationResult SelfValidateProperty(string propertyName)
        {
            // Runs only the rules for the named property, through FluentValidation's property-name
            // overload.
            return Validator.Validate(this, propertyName);
        }
    }

    public class TableItemModelValidator : AbstractValidator<TableItemModel>
    {
        public TableItemModelValidator()
        {
            // Messages are looked up once, when the validator is built. A negative price is
            // allowed only when the product's own price is negative.
            this.RuleFor(m => m.Price)
                .GreaterThanOrEqualTo(decimal.Zero)
                .Unless(x => x.Product.Price < decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemNegativePriceMsg"))
                ;

            this.RuleFor(m => m.Ddv)
                .GreaterThanOrEqualTo(decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemTaxErrorMsg"));


            this.RuleFor(m => m.Total)
                .GreaterThanOrEqualTo(decimal.Zero)
                .Unless(x => x.Product.Price < decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemTotalMsg"))
                ;

            // Quantity must be strictly positive, so a zero quantity fails even though UpdateTotal
            // would give it a Total of 0.
            this.RuleFor(m => m.Quantity)
                .GreaterThan(decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemQuantityMsg"));


            // In FluentValidation a When or Unless applies by default to every rule before it in
            // the chain, so this When guards only Equal(0): a percentage is refused while a
            // currency discount is set, and the range from 0 to 100 is always checked.
            this.RuleFor(m => m.DiscountInP)
                .Equal(0)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisPMsg"))
                .When(m => m.DiscountInCurrency != decimal.Zero)
                .GreaterThanOrEqualTo(0)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisP2Msg"))
                .LessThanOrEqualTo(100)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisP3Msg"))
                .GreaterThanOrEqualTo(x => 0)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisP4Msg"))
                ;

            // Equal(0) is guarded by both the When and the later Unless, so it fails only when
            // both discounts are nonzero; the LessThan bound uses the unrounded Price × Quantity,
            // so with 12.50 × 3 a discount of 37.50 is rejected and 37.49 passes.
            this.RuleFor(m => m.DiscountInCurrency)
                .Equal(decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisCMsg"))
                .When(m => m.DiscountInP != 0)
                .LessThan(x => x.Price * x.Quantity)
                .Unless(x => x.DiscountInCurrency == decimal.Zero)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisC2Msg"))
                .GreaterThanOrEqualTo(x => 0)
                .WithMessage(LocalizationProvider.GetLocalizedValue("ValidatorInvoiceItemDisC3Msg"))
                ;
        }

    }
}
