#!/usr/bin/env python3
"""Stand-in for Yahoo! JAPAN (auctions, page.auctions, contact.auctions, login.yahoo.co.jp and the
image host auctions.c.yimg.jp, also on its own address for description images fetched without the proxy)
and for the NTP server, for YahooAuctionSaleMonitorAppli.

An HTTP server on 127.0.0.1 that answers proxy-form requests (the app sends every request through
appSettings YahooServer as an HTTP proxy, https:// rewritten to http://), building every page from
in-memory state (accounts, sessions, the seller's auctions, drafts) seeded from a JSON file, in the
shapes the app's regexes need (spec: yahoo-pages.md). It also answers SNTP on a loopback UDP port.

  python3 stubs/yahoo_standin.py --port 8380 --ntp-port 8123 --seed stubs/yahoo_seed.json

Control API on the same port (JSON body, answers JSON), e.g. POST http://127.0.0.1:8380/__admin/bid:
  GET  state | log              whole state / request log
  POST reset                    reload the seed
  POST bid      {aid, bidder, price}           a bid at or over the buy-now price ends the auction
  POST add      {aid, access, watch, questions, negotiations}   add to the counts
  POST question {aid, count}                   add unanswered questions (count defaults to 1)
  POST end      {aid}                          end the auction now
  POST clock    {advance} | {offset}           seconds; the clock drives pages, closing and NTP
  POST expire   {user}                         drop the user's sessions (all without user)
  POST message  {aid, from: buyer|seller, body}   a trading-navi message
  POST auction  {id, title, ...as in the seed}    add or replace an auction
  POST user     {id, password, captcha}        add or change an account
  POST draft    {user, idx, name, category, fields}
"""
import yahoo_ratings
import argparse, html, json, os, re, secrets, socket, struct, sys, threading, time, traceback, zlib
from datetime import datetime, timedelta
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, quote, urlsplit

AUCH, PAGEH, CONTACTH, LOGINH, IMGH = ('auctions.yahoo.co.jp', 'page.auctions.yahoo.co.jp',
                                      'contact.auctions.yahoo.co.jp', 'login.yahoo.co.jp', 'auctions.c.yimg.jp')
AUC, PAGE, CONTACT, LOGIN = ('https://' + h for h in (AUCH, PAGEH, CONTACTH, LOGINH))
IMG = f'https://{IMGH}/images.auctions.yahoo.co.jp/image/'
MARKER = '<!-- Refresh login page every 15 minutes -->'
COOKIE = '; Domain=.yahoo.co.jp; Path=/'
DEFAULT_FORM = {
    'category': '0', 'exhibitcategory': '0', 'Title': '', 'submit_description': 'html', 'Description': '',
    'Description_rte': '', 'salesmode': 'auction', 'StartPrice': '', 'BidOrBuyPrice': '', 'ReservePrice': '',
    'Quantity': '1', 'Offer': '0', 'numResubmit': '0', 'markdown_ratio': '', 'istatus': 'used', 'retpolicy': '0',
    'loc_cd': '13', 'city': '', 'shipping': 'seller', 'shippinginput': 'now', 'shiptime': 'payment',
    'shipschedule': '1', 'shipname1': '定形外郵便', 'shipfee1': '120', 'paymethod1': 'Yahoo!かんたん決済',
    'minBidRating': '-5', 'AutoExtension': 'yes', 'CloseEarly': 'yes', 'charityOption': ''}
# Fields a listing keeps as its own values (not in 'form'), and one-time fields never kept.
NOT_KEPT = set(list(DEFAULT_FORM)[:12]) | {
    '.crumb', 'aID', 'oldAID', 'ClosingYMD', 'tmpClosingYMD', 'ClosingDate', 'tmpClosingDate', 'ClosingTime',
    'tmpClosingTime', 'Duration', 'submitUnixtime', 'draftIndex', 'draftOK', 'Description_plain_work',
    'Description_rte_work', 'submitTipsDisp', 'mode'}
ROUTES = []


def esc(s): return html.escape(str(s), quote=True)
def enc(s): return esc(s).replace('\r', '&#13;').replace('\n', '&#10;')   # one input per line
def ymd(d): return f'{d:%Y.%m.%d}（{"月火水木金土日"[d.weekday()]}）{d:%H:%M}'
def mdhm(d): return f'{d.month}月{d.day}日 {d.hour}時{d:%M}分'
def rating(uid): return f'{AUC}/jp/show/rating?userID={uid}'
def item_url(aid): return f'{PAGE}/jp/auction/{aid}'


def num(s, default=0):
    try:
        return int(str(s).replace(',', '').strip())
    except ValueError:
        return default


def when(v, base):
    """'+2d', '-1d3h', '+45m' relative to base, or an absolute 'YYYY-MM-DD HH:MM'."""
    m = re.fullmatch(r'([+-])((?:\d+[dhm])+)', str(v))
    if not m:
        return datetime.fromisoformat(str(v).replace('/', '-'))
    mins = sum(int(n) * {'d': 1440, 'h': 60, 'm': 1}[u] for n, u in re.findall(r'(\d+)([dhm])', m[2]))
    return base + timedelta(minutes=mins if m[1] == '+' else -mins)


def resp(body, ctype='text/html; charset=utf-8', code=200, headers=()):
    return code, [('Content-Type', ctype), *headers], body if isinstance(body, bytes) else body.encode('utf-8')


def redirect(url, cookies=()):
    return resp('', 'text/plain', 302, [('Location', re.sub('^https://', 'http://', url)),
                                        *(('Set-Cookie', c) for c in cookies)])


def jresp(obj, code=200):
    return resp(json.dumps(obj, ensure_ascii=False, default=str), 'application/json; charset=utf-8', code)


def notfound(r):
    return resp(f'404 Not Found: {r.method} {r.url}\n', 'text/plain; charset=utf-8', 404)


def page(title, body, user=None, head=''):
    who = f'<div id="yjMyAuction">ようこそ、<strong class="myauc-user">{esc(user)}</strong>さん</div>\n' if user else ''
    return (f'<!DOCTYPE html>\n<html lang="ja">\n<head>\n<meta charset="utf-8">\n<title>{esc(title)}</title>\n'
            f'{head}</head>\n<body>\n{who}{body}</body>\n</html>\n')


def error_page(msg):
    return page('ヤフオク! - エラー',
                f'<div class="decJS">\n<p class="decErrorTitle"><strong>\n{esc(msg)}\n</strong></p>\n</div>\n')


def png(w=60, h=45, rgb=(204, 204, 204)):
    def chunk(t, d): return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    raw = b''.join(b'\0' + bytes(rgb) * w for _ in range(h))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))


PNG = png()


class State:
    def __init__(self, seed):
        self.seed, self.lock, self.offset, self.log = seed, threading.RLock(), 0.0, []
        self.reset()

    def now(self):
        return datetime.fromtimestamp(time.time() + self.offset)

    def reset(self):
        with open(self.seed, encoding='utf-8') as f:
            seed = json.load(f)
        base = self.now().replace(second=0, microsecond=0)
        self.users, self.sessions, self.tokens, self.crumbs, self.auctions = {}, {}, set(), {}, {}
        for u in seed.get('users', []):
            self.set_user(u)
        self.categories = seed.get('categories', {})
        self.drafts = [dict(d) for d in seed.get('drafts', [])]
        self.ratings = [dict(x) for x in seed.get('ratings', [])]
        for a in seed.get('auctions', []):
            self.add_auction(a, base)

    def set_user(self, u):
        self.users[u['id']] = {'password': '', 'captcha': False, 'rating': 0, **self.users.get(u['id'], {}), **u}

    def add_auction(self, a, base=None):
        base = base or self.now().replace(second=0, microsecond=0)
        a = {'id': a.get('id') or self.new_id(), 'seller': '', 'title': '', 'description': '', 'category': '0',
             'start_price': 0, 'buynow_price': 0, 'reserve_price': 0, 'quantity': 1, 'start': '-1d', 'end': '+3d',
             'bids': [], 'winners': None, 'access': 0, 'watch': 0, 'questions': 0, 'negotiations': 0,
             'offer': False, 'status': 'open', 'relisted_to': '', 'relisted_from': '', 'messages': [], 'form': {},
             **json.loads(json.dumps(a, default=str))}
        a['start'], a['end'] = when(a['start'], base), when(a['end'], base)
        a['title'] = re.sub(r'[\r\n]+', ' ', a['title'])
        a['description'] = a['description'].replace('\r\n', '\n')
        a['category'] = str(a['category'])
        for m in a['messages']:
            m['time'] = when(m.get('time', '+0m'), base)
        if a['status'] == 'cancelled':
            a['winners'] = []
        self.auctions[a['id']] = a
        return a

    def new_id(self):
        return 'x%09d' % (max([num(re.sub(r'\D', '', k)) for k in self.auctions] + [100000000]) + 1)

    def tick(self):
        now = self.now()
        for a in self.auctions.values():
            if a['status'] == 'open' and a['end'] <= now:
                self.close(a)

    def close(self, a, at=None):
        if a['status'] != 'open':
            raise ValueError(f'{a["id"]} is not open')
        a['status'], a['end'] = 'closed', at or a['end']
        if a['winners'] is None:
            hb = self.high(a)
            a['winners'] = ([{'bidder': hb['bidder'], 'qty': 1, 'price': hb['price']}]
                            if hb and hb['price'] >= a['reserve_price'] else [])

    def bid(self, a, bidder, price):
        if a['status'] != 'open':
            raise ValueError(f'{a["id"]} is not open')
        a['bids'].append({'bidder': bidder, 'price': price, 'time': self.now()})
        if a['buynow_price'] and price >= a['buynow_price']:
            a['winners'] = [{'bidder': bidder, 'qty': 1, 'price': a['buynow_price']}]
            self.close(a, self.now())

    @staticmethod
    def high(a):
        return max(a['bids'], key=lambda b: b['price'], default=None)

    @staticmethod
    def buynow_only(a):
        return a['buynow_price'] > 0 and a['start_price'] >= a['buynow_price']

    def price(self, a):
        if a['winners']:
            return a['winners'][0]['price']
        hb = self.high(a)
        return hb['price'] if hb else a['buynow_price'] if self.buynow_only(a) else a['start_price']

    def remain(self, a):
        s = (a['end'] - self.now()).total_seconds()
        if a['status'] != 'open':
            return '終了'
        return f'{int(s // 86400)} 日' if s >= 86400 else f'{int(s // 3600)} 時間' if s >= 3600 else f'{max(1, int(s // 60))} 分'

    def form(self, a):
        return {**DEFAULT_FORM, **a['form']}

    def own(self, r, aid):
        a = self.auctions.get(aid or '')
        return a if a and a['seller'] == r.user else None

    def crumb(self, user, purpose, aid=''):
        c = secrets.token_hex(8)
        self.crumbs[c] = (user, purpose, aid)
        return c

    def crumb_ok(self, c, user, purpose, aid='', pop=False):
        ok = self.crumbs.get(c) == (user, purpose, aid)
        if ok and pop:
            del self.crumbs[c]
        return ok

    def dump(self):
        return {'now': self.now(), 'offset': self.offset, 'users': self.users, 'sessions': self.sessions,
                'drafts': self.drafts,
                'auctions': [dict(a, price=self.price(a), remain=self.remain(a),
                                  high_bidder=(self.high(a) or {}).get('bidder', '')) for a in self.auctions.values()]}


def route(host, path, auth=True, prefix=False):
    def deco(f):
        ROUTES.append((host, path, auth, prefix, f))
        return f
    return deco


# ---- login.yahoo.co.jp (yahoo-pages.md §2.2) ----

def login_page(st, done, msg=''):
    tok = secrets.token_hex(8)
    st.tokens.add(tok)
    err = f'<p class="loginError">{esc(msg)}</p>\n' if msg else ''
    return page('Yahoo! JAPAN - ログイン', f'{err}<form method="post" name="login_form" action="{LOGIN}/config/login?">\n'
                '<input type="hidden" name=".tries" value="1">\n<input type="hidden" name=".src" value="auc">\n'
                f'<input type="hidden" name=".done" value="{esc(done)}">\n'
                f'<input type="hidden" name=".albatross" value="{tok}">\n<input type="text" name="login" value="">\n'
                '<input type="password" name="passwd" value="">\n<input type="submit" value="ログイン">\n</form>\n',
                head=MARKER + '\n')


@route(LOGINH, '/config/login', auth=False)
def login(st, r):
    if r.q.get('logout'):
        st.sessions.pop(r.token, None)
        gone = [f'{n}={COOKIE}; Max-Age=0; Expires=Thu, 01 Jan 1970 00:00:00 GMT' for n in 'YT']
        return redirect(r.q.get('.done') or AUC + '/', gone)
    if r.method != 'POST':
        return login_page(st, r.q.get('.done') or AUC + '/')
    f = r.form
    done = f.get('.done') or AUC + '/'
    if f.get('.albatross') not in st.tokens:
        return login_page(st, done, 'ページの有効期限が切れました。もう一度ログインしてください。')
    st.tokens.discard(f['.albatross'])
    u = st.users.get(f.get('login', ''))
    if u and u['captcha']:
        return login_page(st, done, '画像に表示されている文字を入力してください（文字認証）。')
    if not u or u['password'] != f.get('passwd'):
        return login_page(st, done, 'IDまたはパスワードが正しくありません。')
    tok = secrets.token_hex(16)
    st.sessions[tok] = f['login']
    return redirect(done, [f'Y={secrets.token_hex(8)}{COOKIE}', f'T={tok}{COOKIE}'])


# ---- auctions.yahoo.co.jp: top page and My auction lists (§3.2-3.5) ----

@route(AUCH, '/', auth=False)
def top(st, r):
    return page('ヤフオク!', '<p>ヤフオク!</p>\n', r.user)


def closed_row(st, a, winner):
    cell0 = esc(a['winners'][0]['bidder']) if winner else f'<img src="{IMG}{a["id"]}-1.jpg" width="60" height="45" alt="">'
    relist = '-' if a['relisted_to'] else f'<a href="{AUC}/sell/jp/show/resubmit?aID={a["id"]}">再出品</a>'
    return (f'<tr class="ListTable__row" valign="top">\n<td align="center">{cell0}</td>\n<td align="center">{a["id"]}</td>\n'
            f'<td align="left"><a href="{item_url(a["id"])}">{esc(a["title"])}</a></td>\n'
            f'<td align="right">{st.price(a):,}円</td>\n<td align="center">{mdhm(a["end"])}</td>\n'
            f'<td align="center">\n{relist}\n</td>\n</tr>\n')


def selling_row(st, a):
    hb, link = st.high(a), f'<a href="{item_url(a["id"])}">'
    bidder = f'<a href="{rating(hb["bidder"])}">{esc(hb["bidder"])}</a>' if hb else '-'
    return (f'<tr class="ListTable__row">\n<td class="ListTable__image">{link}<img src="{IMG}{a["id"]}-1.jpg" '
            f'width="60" height="45" alt=""></a></td>\n<td class="ListTable__title">{link}{esc(a["title"])}</a></td>\n'
            f'<td class="ListTable__price">{st.price(a):,}円</td>\n<td class="ListTable__bids">{len(a["bids"])}</td>\n'
            f'<td class="ListTable__bidder">{bidder}</td>\n<td class="ListTable__remain">{st.remain(a)}</td>\n</tr>\n')


@route(AUCH, '/openuser/jp/show/mystatus')
@route(AUCH, '/closeduser/jp/show/mystatus')
def mystatus(st, r):
    size, pg = max(1, num(r.q.get('picsnum'), 50)), max(1, num(r.q.get('apg'), 1))
    mine = [a for a in st.auctions.values() if a['seller'] == r.user]
    if r.q.get('select', 'selling' if r.path.startswith('/open') else 'closed') == 'selling':
        rows = sorted((a for a in mine if a['status'] == 'open'), key=lambda a: a['end'])
        rows = ''.join(selling_row(st, a) for a in rows[(pg - 1) * size:pg * size])
        return page('マイ・オークション - 出品中', '<table class="ListTable">\n<tr>\n<th>画像</th><th>商品名</th><th>現在価格</th>'
                    f'<th>入札</th><th>最高額入札者</th><th>残り時間</th>\n</tr>\n<!--\nLISTING\n-->\n{rows}<!--\n/LISTING\n-->\n'
                    '</table>\n', r.user)
    winner = r.q.get('hasWinner') == '1'
    rows = sorted((a for a in mine if a['status'] != 'open' and bool(a['winners']) == winner), key=lambda a: a['end'],
                  reverse=True)
    rows = ''.join(closed_row(st, a, winner) for a in rows[(pg - 1) * size:pg * size])
    head = f'<th>{"落札者" if winner else "画像"}</th><th>オークションID</th>'
    return page('マイ・オークション - 出品終了分（落札者%s）' % ('あり' if winner else 'なし'),
                f'<!--\nSORT DATA HEAD AND LISTING\n-->\n<table class="ListTable">\n<tr>\n{head}<th>商品名</th><th>価格</th>'
                f'<th>終了日時</th><th>操作</th>\n</tr>\n{rows}</table>\n<!--\n/SORT DATA HEAD AND LISTING\n-->\n', r.user)


# ---- page.auctions.yahoo.co.jp: item page (§3.6, §3.7) ----

def detail(title, value):
    return (f'<li class="ProductDetail__item"><dl>\n<dt class="ProductDetail__title">{title}</dt>\n'
            f'<dd class="ProductDetail__description"><span class="ProductDetail__bullet">：</span>{value}</dd>\n</dl></li>\n')


def price_div(kind, title, value):
    return (f'<div class="Price Price--{kind}">\n<dl>\n<dt class="Price__title">{title}</dt>\n'
            f'<dd class="Price__value">{value:,}円<span class="Price__tax">（税 0 円）</span></dd>\n</dl>\n</div>\n')


def section(title, value):
    return f'<tr><th class="Section__tableHead">{title}</th>\n<td class="Section__tableData">{value}</td></tr>\n'


def procedure(f):
    """Payment and shipping of the item page, in the shapes AuctionInfo reads (relist window's info tab, §3.7)."""
    pays = ''.join(f'<li class="ProductProcedure__item"><span class="ProductProcedure__bullet">・</span>{esc(f[k])}</li>\n'
                   for k in (f'paymethod{i}' for i in range(1, 11)) if f.get(k))
    ways = ''.join(f'<li><span class="ProductProcedure__bullet">：</span>{esc(f[f"shipname{i}"])}'
                   + (f'<dl><dt class="ProductProcedure__rowHead">全国一律</dt><dd class="ProductProcedure__rowBody">{esc(f[f"shipfee{i}"])}円</dd></dl>'
                      if f.get(f'shipfee{i}') else '') + '</li>' for i in range(1, 11) if f.get(f'shipname{i}'))
    return ('<!--\nPAYMENT\n-->\n<div class="ProductProcedure ProductProcedure__payment">\n<div class="ProductProcedure__body">\n'
            f'<div class="ProductProcedure__items">\n<ul>\n{pays}</ul>\n</div>\n</div>\n</div><!-- /.ProductProcedure.ProductProcedure__payment -->\n'
            f'<ul>\n<li class="ProductProcedure__item">送料負担：{"出品者" if f["shipping"] == "seller" else "落札者"}</li>\n'
            f'<li class="ProductProcedure__item">海外発送：{"対応します" if f.get("intlOK") == "1" else "対応しません"}</li>\n'
            f'<li class="ProductProcedure__item">発送方法<ul>{ways}</ul></li>\n</ul>\n<!--\n/PAYMENT\n-->\n')


@route(PAGEH, '/jp/auction/', auth=False, prefix=True)
def item(st, r):
    parts = r.path.strip('/').split('/')
    a = st.auctions.get(parts[2] if len(parts) == 3 else '')
    if not a:
        return notfound(r)
    aid, f, hb, wins, rem = a['id'], st.form(a), st.high(a), a['winners'] or [], st.remain(a)
    cats = [[a['category'], '']] if a['category'] not in st.categories else st.categories[a['category']]
    path = ' &gt;\n'.join([f'<a href="{AUC}/" >オークション</a>'] + [
        f'<a href="{AUC}/category/list/{c}/" >{esc(n or "カテゴリ" + c)}</a>' for c, n in cats])
    prices = ('' if st.buynow_only(a) else price_div('current', '現在', st.price(a))) + (
        price_div('buynow', '即決', a['buynow_price']) if a['buynow_price'] else '')
    who = ('落札者', wins[0]['bidder']) if wins else ('最高額入札者', hb['bidder']) if hb and a['status'] == 'open' else None
    rem_dd = '終了</dd>' if rem == '終了' else f'{rem}<span class="Count__unit"></span></dd>'
    manage = ''.join([
        f'<dt class="Management__name"><a href="{AUC}/jp/show/offer?aID={aid}">値下げ交渉</a>（交渉件数：{a["negotiations"]}件）</dt>\n'
        if a['offer'] else '',
        f'<dd class="Management__text">未対応の交渉が<a href="{AUC}/jp/show/offer?aID={aid}">{a["negotiations"]}件</a>あります。</dd>\n'
        if a['negotiations'] else '',
        f'<dt class="Management__name"><a href="{AUC}/jp/show/qanda?aID={aid}">質問</a></dt>\n',
        f'<dd class="Management__text">未回答の質問が<a href="{AUC}/jp/show/qanda?aID={aid}">{a["questions"]}件</a>あります。</dd>\n'
        if a['questions'] else ''])
    partner = ''.join(
        f'<tr>\n<td class="PartnerTable__data">{esc(w["bidder"])} / 評価 {st.users.get(w["bidder"], {}).get("rating", 0)}'
        f'（<a href="{rating(w["bidder"])}">評価の詳細</a>）</td>\n<td class="PartnerTable__data">{w["qty"]}</td>\n'
        f'<td class="PartnerTable__data">{w["price"]:,} 円</td>\n</tr>\n' for w in wins)
    if partner:
        partner = ('<div class="Partner">\n<table class="PartnerTable">\n<tr>\n<th class="PartnerTable__head">落札者</th>\n'
                   '<th class="PartnerTable__head">個数</th>\n<th class="PartnerTable__head">落札金額</th>\n</tr>\n'
                   f'{partner}</table>\n<a class="libBtnBlueL" href="{CONTACT}/seller/top?aid={aid}">取引ナビ</a>\n'
                   '</div><!-- /serviceInfomation -->\n')
    details = ''.join([
        detail('個数', a['quantity']),
        '<li class="ProductDetail__item"><table><tr><th class="ProductDetail__title">状態</th>\n'
        f'<td>{"新品" if f["istatus"] == "new" else "中古"}</td></tr></table></li>\n',
        detail('開始日時', ymd(a['start'])), detail('終了日時', ymd(a['end'])),
        detail(who[0], f'<a href="{rating(who[1])}">{esc(who[1])}</a>') if who else '',
        detail('開始価格', f'{a["start_price"]:,}円（税 0 円）'),
        detail('返品', '返品可' if f['retpolicy'] == '1' else '返品不可'), detail('オークションID', aid)])
    return page(f'{a["title"]} - ヤフオク!', f'''<!--
TopicPath
-->
<div id="l-topicPath">
{path}
</div>
<!--
/TopicPath
-->
<div class="ProductTitle">
<h1 class="ProductTitle__text">{esc(a["title"])}
</h1>
</div>
<div class="ProductImage">
<ul class="ProductImage__images">
<li class="ProductImage__image"><img src="{IMG}{aid}-1.jpg" alt="image1"></li>
</ul>
</div><!-- /.ProductImage -->
<!--
BIDINFO
-->
{prices}<ul class="Count__list">
<li class="Count__count Count__count--bids"><dl><dt class="Count__title">入札件数</dt>
<dd class="Count__number">{len(a["bids"])}<span class="Count__unit">件</span></dd></dl></li>
<li class="Count__count"><span class="Count__remain">{rem}</span><a href="{AUC}/jp/show/bid_hist?aID={aid}" class="Count__detail">詳細</a>
<dl><dt class="Count__title">残り時間</dt>
<dd class="Count__number">{rem_dd}</dl></li>
</ul>
<!--
/BIDINFO
-->
{partner}<dl class="StatisticsInfo">
<dt class="StatisticsInfo__item">
<span class="StatisticsInfo__term StatisticsInfo__term--access">アクセス</span>
<span class="StatisticsInfo__data">{a["access"]}</span>
</dt>
<dt class="StatisticsInfo__item">
<span class="StatisticsInfo__term StatisticsInfo__term--watch">ウォッチ</span>
<span class="StatisticsInfo__data">{a["watch"]}</span>
</dt>
</dl>
<div class="Management">
<dl>
{manage}</dl>
</div><!-- /.Management -->
<!--
DETAIL
-->
<div class="ProductDetail">
<ul class="ProductDetail__items">
{details}</ul>
</div><!-- /.ProductDetail -->
{procedure(f)}<table class="Section__table">
{section("オークションID", aid)}</table>
<div class="ProductExplanation">
<div class="ProductExplanation__body">
<div class="adoc">
<div class="ProductExplanation__commentArea">
<div class="ProductExplanation__commentBody">
{a["description"].strip() or "-"}
</div>
</div>
</div>
</div><!-- /adoc -->
</div><!-- /.ProductExplanation -->
''')


@route(IMGH, '/images.auctions.yahoo.co.jp/image/', auth=False, prefix=True)
@route('127.0.0.1', '/images.auctions.yahoo.co.jp/image/', auth=False, prefix=True)
def image(st, r):
    return resp(PNG, 'image/png')


# ---- contact.auctions.yahoo.co.jp: trading navi (§3.8) ----

@route(CONTACTH, '/seller/top')
def navi(st, r):
    a = st.own(r, r.q.get('aid'))
    if not a or not a['winners']:
        return page('取引ナビ', '<p>この取引は表示できません。</p>\n')
    aid, buyer = a['id'], a['winners'][0]['bidder']
    msgs = ''.join('<dl class="%s">\n<dt>%s</dt>\n<dd>%s</dd>\n</dl>\n' % (
        *(('ptsOwn', esc(a['seller'])) if m['from'] == 'seller' else ('ptsPartner', esc(buyer))),
        esc(m['body']).replace('\n', '<br>')) for m in a['messages'])
    hidden = ''.join(f'<input type="hidden" id="{k}" value="{esc(v)}">\n' for k, v in (
        ('aid', aid), ('syid', a['seller']), ('bid', buyer), ('oid', f'{a["seller"]}-{aid}'),
        ('crumb', st.crumb(r.user, 'navi', aid))))
    return page('取引ナビ', f'<div id="messagelist">\n{msgs}</div>\n<textarea id="textarea" name="body"></textarea>\n'
                f'<div class="decSmtBtn">\n{hidden}<input type="submit" id="submitButton" value="送信する">\n</div>\n')


@route(CONTACTH, '/message/submit')
def message(st, r):
    f, a = r.form, st.auctions.get(r.form.get('aid', ''))
    if a and f.get('body', '').strip() and st.crumb_ok(f.get('crumb'), r.user, 'navi', a['id']):
        a['messages'].append({'from': 'seller', 'body': f['body'].replace('\r\n', '\n'), 'time': st.now()})
        return resp('{"@attributes":{"totalResultsAvailable":"1","totalResultsReturned":"1","firstResultPosition":"1"},'
                    f'"Result":{{"Status":"OK","MessageId":"{len(a["messages"])}"}}}}', 'application/json; charset=utf-8')
    return resp('{"@attributes":{"totalResultsAvailable":"0","totalResultsReturned":"0","firstResultPosition":"1"},'
                '"Result":{"Status":"NG"}}', 'application/json; charset=utf-8')


# ---- page.auctions.yahoo.co.jp: cancelling an auction without bids (§3.9) ----

@route(PAGEH, '/jp/show/closeauction')
def closeauction(st, r):
    a = st.own(r, r.q.get('aID'))
    if not a or a['status'] != 'open':
        return page('ヤフオク! - オークションの早期終了', '<p>このオークションは終了しているか、存在しません。</p>\n')
    if a['bids']:
        return page('ヤフオク! - オークションの早期終了', '<p>このオークションには入札があります。早期終了すると最高額入札者が落札者となります。</p>\n')
    return page('ヤフオク! - オークションの早期終了', '<p>入札者がいないオークション（入札を取り消した場合を含む）は、早期終了ではなく取り消しを行ってください。</p>\n'
                f'<p>\n<a href="{PAGE}/jp/show/cancelauction?aID={a["id"]}">オークションの取り消し</a>\n</p>\n')


@route(PAGEH, '/jp/show/cancelauction')
def cancelauction(st, r):
    a = st.own(r, r.q.get('aID'))
    if not a or a['status'] != 'open' or a['bids']:
        return error_page('このオークションは取り消しできません。')
    return page('ヤフオク! - オークションの取り消し', f'<p>オークションを取り消しますか？</p>\n<form action="{PAGE}/jp/config/cancelauction" method="post">\n'
                f'<input type="hidden" name="aID" value="{a["id"]}">\n'
                f'<input type="hidden" name=".crumb" value="{st.crumb(r.user, "cancel", a["id"])}">\n'
                '<input type="hidden" name="confirm" value="1">\n<input type="submit" value="取り消す">\n</form>\n')


@route(PAGEH, '/jp/config/cancelauction')
def cancel_done(st, r):
    a = st.own(r, r.form.get('aID'))
    if not a or a['status'] != 'open' or a['bids'] or not st.crumb_ok(r.form.get('.crumb'), r.user, 'cancel', a['id'], True):
        return error_page('このオークションは取り消しできません。')
    a['winners'] = []
    st.close(a, st.now())
    a['status'] = 'cancelled'
    return page('ヤフオク! - オークションの取り消し：完了', '<p>オークションは終了しましたが、落札者はいません。</p>\n')


# ---- auctions.yahoo.co.jp: relisting and drafts (§3.10, §3.11) ----

def sell_form(st, r, fields, days, aid=''):
    end = st.now() + timedelta(days=days)
    inputs = [f'<input type="hidden" name=".crumb" value="{st.crumb(r.user, "sell", aid)}">']
    for k, v in fields.items():
        if k == 'Description':
            inputs.append(f'<input type="hidden" name="Description" id="Description" value="{enc(v)}">')
        elif k in ('CloseEarly', 'charityOption'):
            kind, v, checked = ('checkbox', 'yes', ' checked' if v else '') if k == 'CloseEarly' else ('radio', v, ' checked')
            inputs.append(f'<input type="{kind}" name="{k}" value="{enc(v)}"{checked}>')
        else:
            kind = 'text' if k in ('Title', 'StartPrice', 'BidOrBuyPrice', 'ReservePrice', 'Quantity') else 'hidden'
            inputs.append(f'<input type="{kind}" name="{esc(k)}" value="{enc(v)}">')
    script = (f'<script type="text/javascript">\nvar FORMTIME = new setDefaultTime("{end.year}", "{end.month}", '
              f'"{end.day}", "{days}");\n</script>\n')
    return page('ヤフオク! - 出品', f'<form method="post" id="auction" name="auction" action="{AUC}/sell/jp/show/preview">\n'
                + '\n'.join(inputs) + '\n</form>\n', head=script)


@route(AUCH, '/sell/jp/show/resubmit')
def resubmit(st, r):
    a = st.own(r, r.q.get('aID'))
    if not a or a['status'] == 'open' or a['relisted_to']:
        return error_page('指定されたオークションは再出品できません。')
    days = max(1, min(7, round((a['end'] - a['start']).total_seconds() / 86400)))
    bn_only, cat = st.buynow_only(a), a['category']
    fields = {**st.form(a), 'aID': a['id'], 'oldAID': a['id'], 'category': cat, 'exhibitcategory': cat,
              'Title': a['title'], 'Description': a['description'], 'salesmode': 'buynow' if bn_only else 'auction',
              'StartPrice': str(a['start_price']), 'BidOrBuyPrice': str(a['buynow_price'] or ''),
              'ReservePrice': str(a['reserve_price'] or ''), 'Quantity': str(a['quantity']),
              'Offer': '1' if a['offer'] else '0'}
    return sell_form(st, r, fields, days, a['id'])


def decoded(form):
    return {k: v if k == 'Description' else html.unescape(v) for k, v in form.items()}


def check_listing(st, r, f, old):
    a = st.auctions.get(old)
    if old and (not a or a['seller'] != r.user or a['status'] == 'open' or a['relisted_to']):
        return '指定されたオークションは再出品できません。'
    if not f.get('Title', '').strip():
        return 'タイトルを入力してください。'
    if num(f.get('category')) <= 0:
        return 'カテゴリを選択してください。'
    return '' if max(num(f.get('StartPrice')), num(f.get('BidOrBuyPrice'))) > 0 else '開始価格を入力してください。'


@route(AUCH, '/sell/jp/show/preview')
def preview(st, r):
    f = decoded(r.form)
    old = f.get('oldAID') or f.get('aID') or ''
    err = check_listing(st, r, f, old) or ('' if st.crumb_ok(f.pop('.crumb', ''), r.user, 'sell', old)
                                           else 'ページの有効期限が切れました。もう一度やり直してください。')
    if err:
        return error_page(err)
    inputs = ''.join(f'<input type="hidden" name="{esc(k)}" value="{enc(v)}">\n'
                     for k, v in {'.crumb': st.crumb(r.user, 'preview', old), **f}.items())
    return page('ヤフオク! - 出品：確認', f'<h1>出品：確認</h1>\n<p style="word-break:break-all;">{esc(f["Title"])}</p>\n'
                f'<form method="post" name="auction">\n{inputs}<input type="submit" value="出品する">\n</form>\n')


def closing(st, f):
    """End time of a new listing: today + ClosingDate days (else ClosingYMD, else Duration) at ClosingTime."""
    now = st.now()
    day = now.replace(hour=0, minute=0, second=0, microsecond=0)
    ymd_ = re.fullmatch(r'(\d{4})-(\d{1,2})-(\d{1,2})', f.get('ClosingYMD', '').strip())
    if f.get('ClosingDate', '').strip().isdigit():
        day += timedelta(days=int(f['ClosingDate']))
    elif ymd_:
        day = datetime(*map(int, ymd_.groups()))
    else:
        day += timedelta(days=num(f.get('Duration'), 3))
    end = day + timedelta(hours=min(23, max(0, num(f.get('ClosingTime'), 21))))
    while end <= now:
        end += timedelta(days=1)
    return end


@route(AUCH, '/sell/jp/config/submit')
def submit(st, r):
    f = decoded(r.form)
    old = f.get('oldAID') or f.get('aID') or ''
    err = check_listing(st, r, f, old) or ('' if st.crumb_ok(f.get('.crumb'), r.user, 'preview', old, True)
                                           else 'ページの有効期限が切れました。もう一度やり直してください。')
    if err:
        return error_page(err)
    start, bn = num(f.get('StartPrice')), max(0, num(f.get('BidOrBuyPrice')))
    if bn and (f.get('salesmode') == 'buynow' or start <= 0):
        start = bn
    a = st.add_auction({'id': st.new_id(), 'seller': r.user, 'title': f['Title'], 'category': f['category'],
                        'description': f.get('Description', ''), 'start_price': start, 'buynow_price': bn,
                        'reserve_price': max(0, num(f.get('ReservePrice'))), 'quantity': max(1, num(f.get('Quantity'), 1)),
                        'start': st.now().replace(microsecond=0), 'end': closing(st, f),
                        'offer': f.get('Offer', '') not in ('', '0'), 'relisted_from': old,
                        'form': {k: v for k, v in f.items() if k not in NOT_KEPT}})
    if old:
        st.auctions[old]['relisted_to'] = a['id']
    return page('ヤフオク! - 出品：完了', f'<div class="decCnfWr"><strong>出品：完了</strong></div>\n'
                f'<p style="word-break:break-all;">{esc(a["title"])}</p>\n'
                f'<p><a href="{item_url(a["id"])}">このオークションの商品ページを見る</a></p>\n',
                head=f'<script type="text/javascript">\nvar pageData = {{\n  "productCategoryID": "{esc(a["category"])}",\n'
                     f'  "productID": "{a["id"]}"\n}};\n</script>\n')


@route(AUCH, '/sell/jp/show/submit')
def submit_form(st, r):
    if r.form.get('draftOK') != '1':
        return page('ヤフオク! - 出品', f'<form method="post" id="auction" name="auction" action="{AUC}/sell/jp/show/submit/">\n'
                    f'<input type="hidden" name=".crumb" value="{st.crumb(r.user, "blank")}">\n'
                    '<input type="hidden" name="category" value="0">\n<input type="hidden" name="draftIndex" value="">\n'
                    '<input type="hidden" name="draftOK" value="">\n</form>\n')
    d = next((d for d in st.drafts if d['user'] == r.user and str(d['idx']) == r.form.get('draftIndex')), None)
    if not d:
        return error_page('指定された下書きは存在しません。')
    cat = r.form.get('category') if num(r.form.get('category')) > 0 else str(d['category'])
    fields = {**DEFAULT_FORM, 'Title': d['name'], **d.get('fields', {}), 'category': cat, 'exhibitcategory': cat}
    return sell_form(st, r, fields, num(d.get('days'), 3))


@route(AUCH, '/sell/jp/show/topsubmit')
def topsubmit(st, r):
    ds = [d for d in st.drafts if d['user'] == r.user]
    script = ''.join(f'draftViewServer[{2 * i}] = "{esc(d["category"])}";\ndraftViewServer[{2 * i + 1}] = "{AUC}/sell/jp";\n'
                     for i, d in enumerate(ds))
    links = ''.join(f'<li><a href="javascript:void(0);" onClick="openDraft({i}, {d["idx"]});">{esc(d["name"])}</a></li>\n'
                    for i, d in enumerate(ds))
    return page('ヤフオク! - 出品（下書き一覧）', '<form id="draft" name="draft" method="post">\n'
                f'<input type="hidden" name=".crumb" value="{st.crumb(r.user, "draft")}">\n<input type="hidden" name="mode" value="draft">\n'
                f'</form>\n<ul class="draftList">\n{links}</ul>\n',
                head=f'<script type="text/javascript">\nvar draftViewServer = new Array();\n{script}</script>\n')


# ---- auctions.yahoo.co.jp: billing statement (§3.12) ----

@route(AUCH, '/billing/c/details')
def billing(st, r):
    return page('ヤフオク! - 利用明細', f'<h1 class="decTitle">利用明細</h1>\n<p><a href="{AUC}/billing/c/details/orderDownload_csv?'
                f'selDate={st.now():%Y%m}&page=1">CSVダウンロード</a></p>\n', r.user)


@route(AUCH, '/billing/c/details/orderDownload_csv')
def billing_csv(st, r):
    """A fee of 10% per sold auction, 10 rows a page, Shift_JIS; an empty body past the last page."""
    def q(s): return '"%s"' % s.replace('"', '""') if re.search(r'[,"\r\n]', s) else s
    sold = sorted((a for a in st.auctions.values() if a['seller'] == r.user and a['winners']
                   and f'{a["end"]:%Y%m}' == r.q.get('selDate')), key=lambda a: a['end'])
    pg = max(1, num(r.q.get('page'), 1))
    rows = [f'{a["end"]:%Y/%m/%d},落札システム利用料,{a["id"]},{q(a["title"])},"{sum(w["price"] * w["qty"] for w in a["winners"]) // 10}"\r\n'
            for a in sold[(pg - 1) * 10:pg * 10]]
    text = '利用日,利用内容,オークションID,商品名,金額（税込）\r\n' + ''.join(rows) if rows else ''
    return resp(text.encode('cp932', 'replace'), 'text/csv; charset=Shift_JIS')


# ---- control API (/__admin/ on 127.0.0.1) ----

def admin(st, r):
    name = r.path[len('/__admin/'):].strip('/')
    if name in ('state', 'log'):
        return jresp(st.dump() if name == 'state' else st.log)
    try:
        d = json.loads(r.body or b'{}')
        a = st.auctions.get(d.get('aid', ''))
        if name != 'reset' and 'aid' in d and not a:
            raise KeyError(f'no auction {d["aid"]}')
        if name == 'reset':
            st.offset = 0.0
            st.reset()
        elif name == 'bid':
            st.bid(a, d['bidder'], int(d['price']))
        elif name in ('add', 'question'):
            for k in ('access', 'watch', 'questions', 'negotiations'):
                a[k] += int(d.get(k, d.get('count', 1) if name == 'question' and k == 'questions' else 0))
        elif name == 'end':
            st.close(a, st.now())
        elif name == 'clock':
            st.offset = float(d['offset']) if 'offset' in d else st.offset + float(d.get('advance', 0))
        elif name == 'expire':
            st.sessions = {t: u for t, u in st.sessions.items() if d.get('user') not in (None, u)}
        elif name == 'message':
            a['messages'].append({'from': d.get('from', 'buyer'), 'body': d['body'], 'time': st.now()})
        elif name == 'auction':
            a = st.add_auction(d)
        elif name == 'user':
            st.set_user(d)
        elif name == 'draft':
            st.drafts = [x for x in st.drafts if (x['user'], x['idx']) != (d['user'], d['idx'])] + [d]
        else:
            return notfound(r)
    except (KeyError, ValueError, TypeError) as e:
        return jresp({'error': str(e)}, 400)
    return jresp({'ok': True, 'now': st.now(), 'auction': a})


@route(AUCH, '/jp/show/rating', auth=False)
def rating_list(st, r):
    return yahoo_ratings.rating_page(st.ratings, r.q.get('userID', ''), max(1, num(r.q.get('apg'), 1)))


# ---- plumbing ----

class Req:
    def __init__(self, method, url, host_header, body, cookie):
        u = urlsplit(url)
        self.method, self.body, self.user = method, body, None
        self.host = (u.hostname or host_header.split(':')[0]).lower()
        self.path, query = u.path or '/', u.query.replace('&amp;', '&')
        self.url = f'https://{self.host}{self.path}' + (f'?{query}' if query else '')
        self.q = dict(parse_qsl(query, keep_blank_values=True))
        self.form = dict(parse_qsl(body.decode('utf-8', 'replace'), keep_blank_values=True)) if method == 'POST' else {}
        self.token = dict(p.strip().split('=', 1) for p in cookie.split(';') if '=' in p).get('T', '')


def dispatch(st, r):
    if r.host in ('127.0.0.1', 'localhost') and r.path.startswith('/__admin/'):
        return admin(st, r)
    st.tick()
    r.user = st.sessions.get(r.token)
    for host, path, auth, prefix, f in ROUTES:
        if host == r.host and (r.path.startswith(path) if prefix else r.path.rstrip('/') == path.rstrip('/')):
            if auth and not r.user:
                return redirect(f'{LOGIN}/config/login?.src=auc&.done=' + quote(r.url, safe=''))
            out = f(st, r)
            return resp(out) if isinstance(out, str) else out
    return notfound(r)


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    st = None

    def log_message(self, *args):
        pass

    def do_GET(self):
        body = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        r = Req(self.command, self.path, self.headers.get('Host', ''), body, '; '.join(self.headers.get_all('Cookie', [])))
        with self.st.lock:
            try:
                code, headers, out = dispatch(self.st, r)
            except Exception:
                traceback.print_exc()
                code, headers, out = resp('500 stand-in error\n', 'text/plain', 500)
            if not r.path.startswith('/__admin/'):
                form = {k: ('***' if k == 'passwd' else v) for k, v in r.form.items()}
                self.st.log = self.st.log[-1999:] + [{'time': self.st.now(), 'method': r.method, 'url': r.url,
                                                      'form': form, 'user': r.user, 'status': code}]
        if code >= 404:
            # The answer goes out even when nobody reads stderr any more (a closed pipe).
            try:
                print(f'yahoo stand-in: {code} {r.method} {r.url}', file=sys.stderr)
            except OSError:
                pass
        self.send_response(code)
        # One request a connection: a client's kept-alive connection would outlive a restarted stand-in
        # (Mono reads Proxy-Connection for a request through a proxy).
        self.close_connection = True
        for k, v in headers + [('Content-Length', str(len(out))), ('Connection', 'close'), ('Proxy-Connection', 'close')]:
            self.send_header(k, v)
        self.end_headers()
        self.wfile.write(out)

    do_POST = do_GET

    def do_CONNECT(self):
        print(f'yahoo stand-in: 404 CONNECT {self.path} (Location/https not rewritten?)', file=sys.stderr)
        self.send_response(404)
        self.send_header('Content-Length', '0')
        self.end_headers()


def ntp_serve(st, port):
    """SNTP (yahoo-pages.md §3.15): the stand-in's clock (real time + offset) as a server reply."""
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(('127.0.0.1', port))
    while True:
        data, peer = sock.recvfrom(512)
        if len(data) < 48:
            continue
        t = time.time() + st.offset + 2208988800
        ts = struct.pack('>II', int(t), int(t % 1 * 2 ** 32))
        sock.sendto(bytes([(data[0] & 0x38) | 4, 1, 4, 0xEC]) + bytes(8) + b'LOCL' + ts + data[40:48] + ts + ts, peer)


def main():
    ap = argparse.ArgumentParser(description='Yahoo! JAPAN stand-in (HTTP proxy-form server + SNTP)')
    ap.add_argument('--port', type=int, required=True)
    ap.add_argument('--ntp-port', type=int, default=0)
    ap.add_argument('--seed', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'yahoo_seed.json'))
    args = ap.parse_args()
    st = State(args.seed)
    if args.ntp_port:
        threading.Thread(target=ntp_serve, args=(st, args.ntp_port), daemon=True).start()
    srv = ThreadingHTTPServer(('127.0.0.1', args.port), type('H', (Handler,), {'st': st}))
    srv.daemon_threads = True
    print(f'yahoo stand-in: http 127.0.0.1:{args.port}, ntp {args.ntp_port or "off"}, seed {args.seed}', file=sys.stderr)
    srv.serve_forever()


if __name__ == '__main__':
    main()
