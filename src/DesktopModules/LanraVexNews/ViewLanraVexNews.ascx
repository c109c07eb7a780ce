<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvriRen.Modules.LanraVexNews.ViewLanraVexNews" %>
<%@ Register TagPrefix="lvn" Namespace="EvriRen.Modules.LanraVexNews.CustomFields" Assembly="EvriRen.Modules.LanraVexNews" %>
<asp:Literal ID="countfacebookJS" runat="server" />
<div id="lanraVexNews<%= ModuleId %>" class="<%= MainDivClass %>">
    <div id="themeDeveloperModeActive" runat="server" visible="false" class="lanravexnews-themeDeveloperMode">
        <span id="themeDeveloperModeActiveText" runat="server"></span>
    </div>
    <asp:Panel ID="pnlUserDashBoard" runat="server" CssClass="lanravexnews-userDashBoard" Visible="false">
        <asp:HyperLink ID="lbAddArticles" runat="server" Visible="false" Text="Add article" />
        <asp:HyperLink ID="lbArticleEditor" runat="server" Visible="false" Text="Article editor" />
        <asp:HyperLink ID="lbEventsManager" runat="server" Visible="false" Text="Event registrations" />
        <asp:HyperLink ID="lbApproveComments" runat="server" Visible="false" Text="Approve comments" />
        <asp:HyperLink ID="lbCategoryEdit" runat="server" Visible="false" Text="Edit categories" />
        <asp:HyperLink ID="lbApproveRoles" runat="server" Visible="false" Text="Approve articles" />
        <asp:HyperLink ID="lbDashboard" runat="server" Visible="false" Text="Dashboard" />
        <asp:HyperLink ID="lbModuleSettings" runat="server" Visible="false" Text="Module settings" />
        <div id="divThemeSelection" runat="server" visible="false" class="lanravexnews-themeSelection"></div>
        <asp:HyperLink ID="lbAboutMe" runat="server" Visible="false" Text="About me" />
    </asp:Panel>
    <asp:Panel ID="pnlListArticles" runat="server" CssClass="lanravexnews-list">
        <asp:Literal ID="litSearchInfo" runat="server" />
        <asp:Literal ID="litListContent" runat="server" EnableViewState="false" />
        <asp:Literal ID="litPaging" runat="server" EnableViewState="false" />
    </asp:Panel>
    <asp:Literal ID="liDynamicScrollingMarkup" runat="server" Visible="false" />
    <div id="BreadCrumbs" runat="server" visible="false" class="lanravexnews-breadCrumbs"></div>
    <asp:Panel ID="pnlViewArticle" runat="server" CssClass="lanravexnews-article">
        <input type="hidden" id="lanraVexNewsViewArticleID<%= ModuleId %>" value="<%= EDNViewArticleID %>" />
        <%= GenerateArticleBreadCrumbs() %>
        <%= EditLink("lanravexnews-editLink") %>
        <%= GenerateArticleHtml("ArticleHeader") %>
        <asp:UpdatePanel ID="upHeader" runat="server">
            <ContentTemplate>
                <asp:GridView ID="gvHeaderArtPagging" runat="server" AllowPaging="true" PageSize="1" AutoGenerateColumns="false" ShowHeader="false" GridLines="None" OnPageIndexChanging="GvHeaderArtPagging_PageIndexChanging">
                    <Columns>
                        <asp:TemplateField>
                            <ItemTemplate><%# Container.DataItem %></ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:PlaceHolder ID="plTopGallery" runat="server" />
        <%= GenerateArticleHtml("ArticleContent") %>
        <asp:UpdatePanel ID="upArticle" runat="server">
            <ContentTemplate>
                <asp:GridView ID="gvArticlePagging" runat="server" AllowPaging="true" PageSize="1" AutoGenerateColumns="false" ShowHeader="false" GridLines="None" OnPageIndexChanging="GvArticlePagging_PageIndexChanging">
                    <Columns>
                        <asp:TemplateField>
                            <ItemTemplate><%# Container.DataItem %></ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:PlaceHolder ID="plBottomGallery" runat="server" />
        <%= GenerateArticleHtml("ArticleFooter") %>
        <asp:Panel ID="pnlArticelImagesGallery" runat="server" CssClass="lanravexnews-articleImages">
            <asp:Repeater ID="repArticleImages" runat="server" />
        </asp:Panel>
        <asp:HiddenField ID="hfRate" runat="server" />
        <asp:UpdatePanel ID="upPanelComments" runat="server">
            <ContentTemplate>
                <asp:Panel ID="pnlComments" runat="server" CssClass="lanravexnews-comments" Visible="false">
                    <asp:Literal ID="numberOfCommentsHTML" runat="server" />
                    <asp:DataList ID="dlComments" runat="server" RepeatLayout="Flow" EnableViewState="false" OnItemCommand="DlComments_ItemCommand">
                        <ItemTemplate>
                            <div class="lanravexnews-comment lanravexnews-commentLevel<%# NestedCommentClass(Eval("ReplayLevel")) %>">
                                <asp:HiddenField ID="hfCommentId" runat="server" Value='<%# Eval("CommentID") %>' />
                                <%# DisplayComments(Eval("CommentID"), Eval("Email"), Eval("ArticleID"), Eval("UserID"), Eval("AnonymName"), Eval("Comment"), Eval("DateAdded"), Eval("GoodVotes"), Eval("BadVotes"), Eval("Approved"), Eval("CommentersEmail"), Eval("PortalID"), Eval("IsDeleted")) %>
                                <asp:PlaceHolder ID="phCommentVotes" runat="server" Visible='<%# ShowCommentsRatingascx %>'>
                                    <span class="lanravexnews-commentVotes">
                                        <asp:LinkButton ID="lbCommentVotesUp" runat="server" CommandName="CommentVotesUp" CommandArgument='<%# Container.ItemIndex %>' CausesValidation="false" Text="+" />
                                        <asp:Label ID="lblCommentVotesUp" runat="server" Text='<%# Eval("GoodVotes") %>' />
                                        <asp:LinkButton ID="lbCommentVotesDown" runat="server" CommandName="CommentVotesDown" CommandArgument='<%# Container.ItemIndex %>' CausesValidation="false" Text="-" />
                                        <asp:Label ID="lblCommentVotesDown" runat="server" Text='<%# Eval("BadVotes") %>' />
                                    </span>
                                </asp:PlaceHolder>
                                <span class="lanravexnews-commentActions">
                                    <asp:LinkButton ID="lbReplayToComment" runat="server" CommandName="ReplayToComment" CommandArgument='<%# Eval("CommentID") %>' CausesValidation="false" Visible='<%# DisplayReplayTo %>' Text='<%# lbReplayToCommentloc %>' />
                                    <asp:LinkButton ID="lbEditComment" runat="server" CommandName="EditComment" CommandArgument='<%# Eval("CommentID") %>' CausesValidation="false" Visible='<%# IsComentModerator() || (UserId != -1 && Convert.ToInt32(Eval("UserID")) == UserId) %>' Text='<%# lbEditCommentLoc %>' />
                                    <asp:LinkButton ID="lbDeleteComment" runat="server" CommandName="DeleteComment" CommandArgument='<%# Eval("CommentID") %>' CausesValidation="false" Visible='<%# IsComentModerator() || (UserId != -1 && Convert.ToInt32(Eval("UserID")) == UserId) %>' Text='<%# lbDeleteCommentLoc %>' OnClientClick='<%# "return confirm(" + HttpUtility.JavaScriptStringEncode(CommentDeleteConfirm, true) + ");" %>' />
                                </span>
                                <asp:Panel ID="pnlEditComment" runat="server" Visible="false" CssClass="lanravexnews-editComment">
                                    <asp:TextBox ID="txtEditComment" runat="server" TextMode="MultiLine" Rows="4" Text='<%# HttpUtility.HtmlDecode(Convert.ToString(Eval("Comment"))) %>' />
                                    <asp:LinkButton ID="lbUpdateComment" runat="server" CommandName="UpdateEditComment" CommandArgument='<%# Eval("CommentID") %>' CausesValidation="false" Text='<%# lbUpdateCommentLoc %>' />
                                    <asp:LinkButton ID="lbCancelUpdateComment" runat="server" CommandName="CancelEditComment" CommandArgument='<%# Eval("CommentID") %>' CausesValidation="false" Text='<%# lbCancelUpdateCommentLoc %>' />
                                </asp:Panel>
                            </div>
                        </ItemTemplate>
                    </asp:DataList>
                    <asp:Panel ID="pnlLoadMoreComment" runat="server" Visible="false" CssClass="lanravexnews-loadMoreComments">
                        <asp:LinkButton ID="lbLoadMoreComments" runat="server" CausesValidation="false" OnClick="LoadMoreComments_Click"><%= LoadMoreComments %></asp:LinkButton>
                        <span class="lanravexnews-loadMoreCommentsOverlay" style="display:none"><%= LoadMoreCommentsOverlay %></span>
                        <asp:HiddenField ID="hfCommentsPage" runat="server" Value="1" />
                    </asp:Panel>
                    <asp:Panel ID="pnlReplayToComment" runat="server" Visible="false" CssClass="lanravexnews-replayToComment">
                        <asp:Label ID="lblReplayToComment" runat="server" />
                    </asp:Panel>
                    <asp:Panel ID="pnlAddComments" runat="server" Visible="false" CssClass="lanravexnews-addComment">
                        <h3><%= LeaveAComment %></h3>
                        <asp:Panel ID="pnlCommentsNameEmail" runat="server">
                            <div>
                                <asp:Label ID="lblAddCommentName" runat="server" AssociatedControlID="tbAddCommentName" />
                                <asp:TextBox ID="tbAddCommentName" runat="server" MaxLength="100" />
                                <asp:Label ID="lblAddCommentNameError" runat="server" CssClass="lanravexnews-error" style="display:none" />
                            </div>
                            <div>
                                <asp:Label ID="lblAddCommentEmail" runat="server" AssociatedControlID="tbAddCommentEmail" />
                                <asp:TextBox ID="tbAddCommentEmail" runat="server" MaxLength="256" />
                                <asp:Label ID="lblAddCommentEmailError" runat="server" CssClass="lanravexnews-error" style="display:none" />
                                <asp:Label ID="lblAddCommentEmailValid" runat="server" CssClass="lanravexnews-error" style="display:none" />
                            </div>
                        </asp:Panel>
                        <div>
                            <asp:Label ID="lblAddComment" runat="server" AssociatedControlID="tbAddComment" />
                            <asp:TextBox ID="tbAddComment" runat="server" TextMode="MultiLine" Rows="5" />
                            <asp:Label ID="lblAddCommentError" runat="server" CssClass="lanravexnews-error" style="display:none" />
                        </div>
                        <table class="lanravexnews-gdpr">
                            <tr id="trShowCommentsGDPRComplianceAgreement" runat="server" visible="false">
                                <td>
                                    <asp:CheckBox ID="cbShowCommentsGDPRComplianceAgreementRules" runat="server" />
                                    <asp:Label ID="lblShowCommentsGDPRComplianceAgreementRules" runat="server" />
                                    <asp:Label ID="lblShowCommentsGDPRComplianceAgreementError" runat="server" CssClass="lanravexnews-error" style="display:none" />
                                </td>
                            </tr>
                        </table>
                        <asp:Panel ID="pnlCommentsCaptcha" runat="server" Visible="false" CssClass="lanravexnews-captcha">
                            <div class="lanravexnews-recaptcha"></div>
                            <asp:Label ID="lblCaptchaError" runat="server" Visible="false" CssClass="lanravexnews-error" />
                            <asp:HiddenField ID="hfCommentsFormCaptchaResponse" runat="server" />
                        </asp:Panel>
                        <asp:LinkButton ID="lbAddComment" runat="server" CssClass="lanravexnews-addCommentButton" CausesValidation="false" OnClick="AddComment_Click"><span><%= AddComment %></span></asp:LinkButton>
                    </asp:Panel>
                </asp:Panel>
                <asp:Panel ID="pnlCommentInfo" runat="server" Visible="false" CssClass="lanravexnews-commentInfo"></asp:Panel>
                <asp:HiddenField ID="hfReplayToComment" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Literal ID="socComments" runat="server" Visible="false" />
    </asp:Panel>
    <div id="themeSelectionWrapper" runat="server" visible="false" class="lanravexnews-themeSelectionWrapper">
        <asp:Label ID="lblInfoMassage" runat="server" />
    </div>
    <asp:Literal ID="ltJavaScript" runat="server" />
    <div id="pnlEventRegistrationForm" runat="server" class="lanravexnews-eventRegistration">
        <h3><asp:Literal ID="liUserProfileLink" runat="server" /></h3>
        <div id="pnlRegistrationForm" runat="server" class="lanravexnews-registrationForm">
            <asp:UpdatePanel ID="upEventRegistration" runat="server">
                <ContentTemplate>
                    <asp:Panel ID="pnlEventRegistrationLogedInUser" runat="server">
                        <div>
                            <asp:Label ID="lblFirstNameLogedIn" runat="server" AssociatedControlID="lblFirstNameLogedInValue" Text="First name" />
                            <span id="lblFirstNameLogedInHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="lblFirstNameLogedInValue" runat="server" ReadOnly="true" />
                        </div>
                        <div>
                            <asp:Label ID="lblLastNameLogedIn" runat="server" AssociatedControlID="lblLastNameLogedInValue" Text="Last name" />
                            <span id="lblLastNameLogedInHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="lblLastNameLogedInValue" runat="server" ReadOnly="true" />
                        </div>
                        <div>
                            <asp:Label ID="lblEmailLogedIn" runat="server" AssociatedControlID="lblEmailLogedInValue" Text="Email" />
                            <span id="lblEmailLogedInHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="lblEmailLogedInValue" runat="server" ReadOnly="true" />
                        </div>
                    </asp:Panel>
                    <asp:Panel ID="pnlEventRegistrationUnVerified" runat="server">
                        <div>
                            <asp:Label ID="lblFirstName" runat="server" AssociatedControlID="tbxFirstName" Text="First name" />
                            <asp:TextBox ID="tbxFirstName" runat="server" MaxLength="100" />
                            <asp:RequiredFieldValidator ID="rfvFirstName" runat="server" ControlToValidate="tbxFirstName" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please enter your first name." />
                        </div>
                        <div>
                            <asp:Label ID="lblLastName" runat="server" AssociatedControlID="tbxLastName" Text="Last name" />
                            <asp:TextBox ID="tbxLastName" runat="server" MaxLength="100" />
                            <asp:RequiredFieldValidator ID="rfvLastName" runat="server" ControlToValidate="tbxLastName" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please enter your last name." />
                        </div>
                        <div>
                            <asp:Label ID="lblEmail" runat="server" AssociatedControlID="tbxEmail" Text="Email" />
                            <asp:TextBox ID="tbxEmail" runat="server" MaxLength="256" />
                            <asp:RequiredFieldValidator ID="rfvEmail" runat="server" ControlToValidate="tbxEmail" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please enter your email address." />
                            <asp:RegularExpressionValidator ID="revEmail" runat="server" ControlToValidate="tbxEmail" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Please enter a valid email address." />
                        </div>
                    </asp:Panel>
                    <asp:Panel ID="pnlExtendedUserData" runat="server" Visible="false">
                        <div>
                            <asp:Label ID="lblStreet" runat="server" AssociatedControlID="tbxStreet" Text="Street" />
                            <span id="lblStreetHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxStreet" runat="server" />
                        </div>
                        <div>
                            <asp:Label ID="lblCity" runat="server" AssociatedControlID="tbxCity" Text="City" />
                            <span id="lblCityHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxCity" runat="server" />
                        </div>
                        <div>
                            <asp:Label ID="lblRegion" runat="server" AssociatedControlID="tbxRegion" Text="Region" />
                            <span id="lblRegionHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxRegion" runat="server" />
                        </div>
                        <div>
                            <asp:Label ID="lblCountry" runat="server" AssociatedControlID="tbxCountry" Text="Country" />
                            <span id="lblCountryHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxCountry" runat="server" />
                        </div>
                        <div>
                            <asp:Label ID="lblPostalCode" runat="server" AssociatedControlID="tbxPostalCode" Text="Postal code" />
                            <span id="lblPostalCodeHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxPostalCode" runat="server" />
                        </div>
                        <div>
                            <asp:Label ID="lblTelephone" runat="server" AssociatedControlID="tbxTelephone" Text="Telephone" />
                            <span id="lblTelephoneHelp" runat="server" class="lanravexnews-help"></span>
                            <asp:TextBox ID="tbxTelephone" runat="server" />
                        </div>
                    </asp:Panel>
                    <div id="sectionNumberOfTickets" runat="server">
                        <asp:Label ID="lblNumberOfTickets" runat="server" AssociatedControlID="tbxNumberOfTickets" Text="Number of tickets" />
                        <asp:TextBox ID="tbxNumberOfTickets" runat="server" Text="1" />
                        <asp:RequiredFieldValidator ID="rfvNumberOfTickets" runat="server" ControlToValidate="tbxNumberOfTickets" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please enter the number of tickets." />
                        <asp:CompareValidator ID="cvNumberOfTickets" runat="server" ControlToValidate="tbxNumberOfTickets" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" Operator="DataTypeCheck" Type="Integer" ErrorMessage="The number of tickets must be a whole number." />
                        <asp:RangeValidator ID="rvNumberOfTickets" runat="server" ControlToValidate="tbxNumberOfTickets" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" Type="Integer" MinimumValue="1" MaximumValue="9999" ErrorMessage="The number of tickets is out of range." />
                    </div>
                    <asp:HiddenField ID="hfParenSelectedValue" runat="server" />
                    <asp:HiddenField ID="hfLastSelectedIndexChanged" runat="server" />
                    <asp:HiddenField ID="hfCFLastTriggerdByList" runat="server" />
                    <asp:HiddenField ID="hfPreviousCFTemplateID" runat="server" />
                    <asp:HiddenField ID="hfUploadFieldState" runat="server" />
                    <lvn:CustomFieldsPlaceHolder ID="phCustomFields" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <div id="sectionMessage" runat="server">
                <asp:Label ID="lblMessage" runat="server" AssociatedControlID="tbxMessage" Text="Message" />
                <asp:TextBox ID="tbxMessage" runat="server" TextMode="MultiLine" Rows="4" />
            </div>
            <button type="button" id="btnAddAttendee<%= ModuleId %>" class="lanravexnews-addAttendee" style="display: none;">Add attendee</button>
            <asp:Literal ID="ltPriceData" runat="server" />
            <asp:HiddenField ID="hfSelectedPayment" runat="server" />
            <div id="divEventRegistrationCaptcha" runat="server" visible="false">
                <asp:Label ID="lblEventRegistrationCaptcha" runat="server" Text="Please confirm that you are not a robot." />
                <div class="lanravexnews-recaptcha"></div>
                <asp:CustomValidator ID="cvEventRegistrationCaptcha" runat="server" OnServerValidate="CvEventRegistrationCaptcha_ServerValidate" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please confirm that you are not a robot." />
                <asp:HiddenField ID="hfEventRegistrationCaptchaResponse" runat="server" />
            </div>
            <div id="divEventRegistrationTermsAndConditionsAgreement" runat="server" visible="false">
                <asp:CheckBox ID="cbEventRegistrationTermsAndConditionsAgreement" runat="server" />
                <asp:Label ID="lblEventRegistrationTermsAndConditionsAgreement" runat="server" AssociatedControlID="cbEventRegistrationTermsAndConditionsAgreement" Text="I agree to the terms and conditions." />
                <asp:CustomValidator ID="cvEventRegistrationTermsAndConditionsAgreement" runat="server" OnServerValidate="CvEventRegistrationAgreement_ServerValidate" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please accept the terms and conditions." />
            </div>
            <div id="divEventRegistrationEmailUseAgreement" runat="server" visible="false">
                <asp:CheckBox ID="cbEventRegistrationEmailUseAgreement" runat="server" />
                <asp:Label ID="lblEventRegistrationEmailUseAgreement" runat="server" AssociatedControlID="cbEventRegistrationEmailUseAgreement" Text="I agree that my email address may be used to contact me." />
                <asp:CustomValidator ID="cvEventRegistrationEmailUseAgreement" runat="server" OnServerValidate="CvEventRegistrationAgreement_ServerValidate" Display="Dynamic" ValidationGroup="vgEventRegistration" CssClass="lanravexnews-error" ErrorMessage="Please agree to the use of your email address." />
            </div>
            <asp:Literal ID="liPayPalIcons" runat="server" />
            <asp:ImageButton ID="imgBtnPayPal" runat="server" OnClick="ImgBtnPayPal_Click" Visible="false" ValidationGroup="vgEventRegistration" AlternateText="PayPal" />
            <asp:Button ID="btnRegisterEvent" runat="server" OnClick="BtnRegisterEvent_Click" ValidationGroup="vgEventRegistration" Text="Register" />
        </div>
        <asp:Label ID="lblRegistrationInfo" runat="server" Visible="false" CssClass="lanravexnews-info" />
        <asp:UpdateProgress ID="uppEventRegistration" runat="server" AssociatedUpdatePanelID="upEventRegistration">
            <ProgressTemplate><span class="lanravexnews-progress">Loading...</span></ProgressTemplate>
        </asp:UpdateProgress>
    </div>
    <asp:Panel ID="pnlContactForm" runat="server" Visible="false">
        <asp:UpdatePanel ID="upContactForm" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="hfContactFormID" runat="server" />
                <h3><asp:Label ID="lblContactFormTitle" runat="server" /></h3>
                <asp:Panel ID="pnlContactFormMessageSent" runat="server" style="display:none">
                    <asp:Label ID="lblMessageSent" runat="server" Text="Your message has been sent." />
                </asp:Panel>
                <asp:Panel ID="pnlContactInputForm" runat="server">
                    <div>
                        <asp:Label ID="lblContactFormYourName" runat="server" AssociatedControlID="tbContactFormYourName" />
                        <asp:TextBox ID="tbContactFormYourName" runat="server" MaxLength="100" />
                        <asp:RequiredFieldValidator ID="rfvPleaseName" runat="server" ControlToValidate="tbContactFormYourName" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                        <asp:CompareValidator ID="cvYourName" runat="server" ControlToValidate="tbContactFormYourName" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" Operator="NotEqual" />
                    </div>
                    <div>
                        <asp:Label ID="lblContactFormYourEmail" runat="server" AssociatedControlID="tbContactFormYourEmail" />
                        <asp:TextBox ID="tbContactFormYourEmail" runat="server" MaxLength="256" />
                        <asp:RequiredFieldValidator ID="rfvPleaseEmail" runat="server" ControlToValidate="tbContactFormYourEmail" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                        <asp:RegularExpressionValidator ID="revValidEmail" runat="server" ControlToValidate="tbContactFormYourEmail" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" />
                        <asp:CompareValidator ID="cvYourEmail" runat="server" ControlToValidate="tbContactFormYourEmail" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" Operator="NotEqual" />
                    </div>
                    <div>
                        <asp:Label ID="lblContactFormSubject" runat="server" AssociatedControlID="tbContactFormSubject" />
                        <asp:TextBox ID="tbContactFormSubject" runat="server" MaxLength="200" />
                        <asp:RequiredFieldValidator ID="rfvPleaseSubject" runat="server" ControlToValidate="tbContactFormSubject" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                        <asp:CompareValidator ID="cvEmailSubject" runat="server" ControlToValidate="tbContactFormSubject" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" Operator="NotEqual" />
                    </div>
                    <div id="divContactFormCompany" runat="server" visible="false">
                        <asp:Label ID="lblContactFormCompany" runat="server" AssociatedControlID="tbContactFormCompany" />
                        <asp:TextBox ID="tbContactFormCompany" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormCompany" runat="server" ControlToValidate="tbContactFormCompany" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormStreet" runat="server" visible="false">
                        <asp:Label ID="lblContactFormStreet" runat="server" AssociatedControlID="tbContactFormStreet" />
                        <asp:TextBox ID="tbContactFormStreet" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormStreet" runat="server" ControlToValidate="tbContactFormStreet" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormCity" runat="server" visible="false">
                        <asp:Label ID="lblContactFormCity" runat="server" AssociatedControlID="tbContactFormCity" />
                        <asp:TextBox ID="tbContactFormCity" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormCity" runat="server" ControlToValidate="tbContactFormCity" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormRegion" runat="server" visible="false">
                        <asp:Label ID="lblContactFormRegion" runat="server" AssociatedControlID="tbContactFormRegion" />
                        <asp:TextBox ID="tbContactFormRegion" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormRegion" runat="server" ControlToValidate="tbContactFormRegion" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormCountry" runat="server" visible="false">
                        <asp:Label ID="lblContactFormCountry" runat="server" AssociatedControlID="tbContactFormCountry" />
                        <asp:TextBox ID="tbContactFormCountry" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormCountry" runat="server" ControlToValidate="tbContactFormCountry" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormPostalCode" runat="server" visible="false">
                        <asp:Label ID="lblContactFormPostalCode" runat="server" AssociatedControlID="tbContactFormPostalCode" />
                        <asp:TextBox ID="tbContactFormPostalCode" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormPostalCode" runat="server" ControlToValidate="tbContactFormPostalCode" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormTelephone" runat="server" visible="false">
                        <asp:Label ID="lblContactFormTelephone" runat="server" AssociatedControlID="tbContactFormTelephone" />
                        <asp:TextBox ID="tbContactFormTelephone" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormTelephone" runat="server" ControlToValidate="tbContactFormTelephone" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormMobile" runat="server" visible="false">
                        <asp:Label ID="lblContactFormMobile" runat="server" AssociatedControlID="tbContactFormMobile" />
                        <asp:TextBox ID="tbContactFormMobile" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormMobile" runat="server" ControlToValidate="tbContactFormMobile" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormWebsite" runat="server" visible="false">
                        <asp:Label ID="lblContactFormWebsite" runat="server" AssociatedControlID="tbContactFormWebsite" />
                        <asp:TextBox ID="tbContactFormWebsite" runat="server" />
                        <asp:RequiredFieldValidator ID="rfvContactFormWebsite" runat="server" ControlToValidate="tbContactFormWebsite" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div>
                        <asp:Label ID="lblContactFormMessage" runat="server" AssociatedControlID="tbContactFormMessage" />
                        <asp:TextBox ID="tbContactFormMessage" runat="server" TextMode="MultiLine" Rows="6" />
                        <asp:RequiredFieldValidator ID="rfvPleaseMessage" runat="server" ControlToValidate="tbContactFormMessage" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormTermsAndConditionsAgreement" runat="server" visible="false">
                        <asp:CheckBox ID="cbContactFormTermsAndConditionsAgreement" runat="server" />
                        <asp:Label ID="lblContactFormTermsAndConditionsAgreement" runat="server" AssociatedControlID="cbContactFormTermsAndConditionsAgreement" />
                        <asp:CustomValidator ID="cvContactFormTermsAndConditionsAgreement" runat="server" OnServerValidate="CvContactFormAgreement_ServerValidate" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormEmailUseAgreement" runat="server" visible="false">
                        <asp:CheckBox ID="cbContactFormEmailUseAgreement" runat="server" />
                        <asp:Label ID="lblContactFormEmailUseAgreement" runat="server" AssociatedControlID="cbContactFormEmailUseAgreement" />
                        <asp:CustomValidator ID="cvContactFormEmailUseAgreement" runat="server" OnServerValidate="CvContactFormAgreement_ServerValidate" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" />
                    </div>
                    <div id="divContactFormCaptcha" runat="server" visible="false">
                        <asp:Label ID="lblContactFormCaptcha" runat="server" />
                        <div class="lanravexnews-recaptcha"></div>
                        <asp:CustomValidator ID="cvContactFormCaptcha" runat="server" OnServerValidate="CvContactFormCaptcha_ServerValidate" Display="Dynamic" ValidationGroup="vgContactForm" CssClass="lanravexnews-error" ErrorMessage="Please confirm that you are not a robot." />
                        <asp:HiddenField ID="hfContactFormCaptchaResponse" runat="server" />
                    </div>
                    <asp:Button ID="btnSendContactEmail" runat="server" ValidationGroup="vgContactForm" OnClick="BtnSendContactEmail_Click" />
                </asp:Panel>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdateProgress ID="uppContactForm" runat="server" AssociatedUpdatePanelID="upContactForm">
            <ProgressTemplate><span class="lanravexnews-progress">Loading...</span></ProgressTemplate>
        </asp:UpdateProgress>
    </asp:Panel>
    <asp:Literal ID="countdisqusJS" runat="server" />
    <script type="text/javascript">
        var lanraVexnewsVar = lanraVexnewsVar || {};
        lanraVexnewsVar.module<%= ModuleId %> = { disableApplicationCookies: <%= DisableApplicationCookies.ToString().ToLowerInvariant() %>, openArticleId: <%= publicOpenArticleID %> };
        function openSimpleModalFromIframe_<%= ModuleId %>(a, b, c) { lanraVexnewsVar.openAuthorBox(a, b, c); }
    </script>
    <%= includeCommentArticlesJS %>
    <% foreach (string script in new string[] { includeGetNewsArticlesJS, includeLightBoxJs, includePrintJS, includeAddThisJS, includeArticleVotingJS, includeContactFormInitJs, includeContactAuthorAgreementValidationJs, includeGoogleRecaptchJs, RegistrationCustomFieldsScript, includeRegistrationDatePickerJS, includeOpenEventRegistrationModalBox, includePaymentCalculationJS, includeedNewsOnePageInit, includeedsCommentsInit })
       {
           if (!string.IsNullOrEmpty(script))
           { %>
    <script type="text/javascript"><%= script %></script>
    <%     }
       } %>
</div>
