/* 后台页面脚本：列表（读取列表接口、分页、搜索、按钮）、表单（提交到接口并显示返回信息）、上传、省份下拉 */
(function ($) {
    // 当前站点：后台地址 /{webId}/
    function webId() {
        var path = (window.lrSysUrl || location.pathname).split('/');
        return path[1];
    }
    function apiUrl(controller, action) { return '/api/' + webId() + '/' + controller + '/' + action; }
    function pageUrl(controller, action) { return '/' + webId() + '/' + controller + '/' + action; }
    function fill(url, value) { return url.replace('{id}', encodeURIComponent(value)); }

    // 提交表单数据到接口，返回 ResultModel
    function post(url, data, done) {
        $.ajax({ url: url, type: 'POST', data: data, dataType: 'json' })
            .done(function (res) { done(res); })
            .fail(function (xhr) {
                var res = xhr.responseJSON || { success: false, showMessage: xhr.status + ' ' + xhr.statusText };
                done(res);
            });
    }

    // 提示信息；action: back 返回上一页，location 刷新，其他为跳转地址
    window.Alert = function (message, seconds, action, unused, icon) {
        var box = $('<div class="lr-alert"></div>').addClass('lr-alert-' + (icon || 'info')).text(message).appendTo('body');
        setTimeout(function () {
            box.remove();
            if (action === 'back') history.back();
            else if (action === 'location') location.reload();
            else if (action) location.href = action;
        }, (seconds || 2) * 1000);
    };

    function showResult(res, after) {
        Alert(res.showMessage || (res.success ? '操作成功！' : '操作失败！'), 2, null, false, res.success ? 'success' : 'error');
        if (res.success && after) after(res);
    }
    window.lrPost = function (controller, action, data, done) { post(apiUrl(controller, action), data, done || function (res) { showResult(res); }); };

    // 以接口数据填充下拉框
    window.bindselect = function (selector, url, data, callback) {
        post(url, data, function (res) {
            var select = $(selector).empty().append($('<option value=""></option>'));
            $.each(res.content || [], function (i, o) {
                select.append($('<option></option>').val(o.value).text(o.title).prop('selected', !!o.selected));
            });
            if (callback) callback();
        });
    };

    // 同步勾选表等控件的值
    window.renderForm = function () {
        $('.lr-checktable').each(function () {
            var values = $(this).find('input:checkbox:checked').map(function () { return this.value; }).get();
            $(this).find('input:hidden').val(values.join(','));
        });
    };

    // 表单字段值（groupName{n}() 使用）
    window.lrFormData = function (form) {
        var data = {};
        $.each($(form).serializeArray(), function (i, f) { data[f.name] = f.value; });
        return data;
    };

    function initForm(form) {
        form.on('change', '.lr-checktable input:checkbox', renderForm);
        form.on('change', '.lr-upload-file', function () {
            var input = this, box = $(this).closest('.lr-upload'), text = box.find('input:text');
            if (!input.files.length) return;
            var data = new FormData();
            data.append('Filedata', input.files[0]);
            $.ajax({ url: '/selectapi/' + webId() + '/Upload', type: 'POST', data: data, processData: false, contentType: false, dataType: 'json' })
                .done(function (res) {
                    if (!res.success) return showResult(res);
                    text.val(box.data('multiple') && text.val() ? text.val() + ',' + res.content : res.content);
                })
                .fail(function (xhr) { showResult(xhr.responseJSON || { success: false }); });
        });
        form.on('submit', function (e) {
            e.preventDefault();
            renderForm();
            post(apiUrl(form.data('controller'), form.data('action')), form.serialize(), function (res) {
                showResult(res, function () {
                    if (typeof res.content === 'string' && res.content.charAt(0) === '?') setTimeout(function () { location.search = res.content; }, 1000);
                    else if (res.content === 'location') setTimeout(function () { location.reload(); }, 1000);
                });
            });
        });
    }

    // 用户选择：输入 ID、用户名或邮箱查找会员
    $(document).on('input', 'input.lr-user', function () {
        var input = $(this), list = input.attr('list') || ('lr-user-' + input.attr('name'));
        if (!input.attr('list')) input.attr('list', list).after($('<datalist></datalist>').attr('id', list));
        post(apiUrl('UserSelectOneAjax', 'Search'), { keyText: input.val() }, function (res) {
            var dl = $('#' + list).empty();
            $.each(res.content || [], function (i, u) { dl.append($('<option></option>').val(u.ID).text(u.title)); });
        });
    });

    function initGrid(grid) {
        var page = 1, rp = 20, total = 0;
        var columns = grid.find('th[data-name]'), buttons = grid.find('th[data-button]');
        var search = grid.find('.lr-grid-search');

        function selected() {
            return grid.find('tbody input.lr-check:checked').map(function () { return this.value; }).get().join(',');
        }
        function load() {
            var data = (search.length ? search.serialize() + '&' : '') + 'page=' + page + '&rp=' + rp;
            post(apiUrl(grid.data('controller'), grid.data('action')), data, function (res) {
                var body = grid.find('tbody').empty();
                if (!res.success) return showResult(res);
                total = res.content.total;
                $.each(res.content.rows, function (i, row) {
                    var tr = $('<tr></tr>').append($('<td></td>').append($('<input type="checkbox" class="lr-check" />').val(row.id)));
                    columns.each(function () {
                        var th = $(this), value = row.cell[th.data('name')], td = $('<td></td>').css('text-align', th.data('align'));
                        if (th.data('switch')) {
                            var target = th.data('switch').split('|');
                            td.append($('<input type="checkbox" class="lr-switch" />').prop('checked', value === true)
                                .data({ controller: target[0], url: target[1], id: row.id }));
                        } else td.html(value === null || value === undefined ? '' : String(value));
                        tr.append(td);
                    });
                    buttons.each(function () {
                        var th = $(this), value = row.cell[th.data('button')], td = $('<td></td>');
                        // 行按钮：提交式（1）提交 id 与计算值，其他打开页面
                        if (th.data('type') === 1 && /api/i.test(th.data('controller'))) {
                            td.append($('<button type="button" class="lr-row-post"></button>').addClass(th.attr('class')).text(th.data('title'))
                                .data({ controller: th.data('controller'), url: th.data('url'), id: row.id, move: value }));
                        } else {
                            var href = pageUrl(th.data('controller'), fill(th.data('url'), value));
                            td.append($('<a></a>').attr('href', href).text(th.data('title')));
                        }
                        tr.append(td);
                    });
                    body.append(tr);
                });
                var pages = Math.max(1, Math.ceil(total / rp));
                grid.find('.lr-grid-pager').html('<button type="button" class="lr-prev">上一页</button> ' + page + ' / ' + pages +
                    ' (' + total + ') <button type="button" class="lr-next">下一页</button>');
            });
        }
        grid.on('click', '.lr-prev', function () { if (page > 1) { page--; load(); } });
        grid.on('click', '.lr-next', function () { if (page * rp < total) { page++; load(); } });
        grid.on('change', '.lr-check-all', function () { grid.find('tbody input.lr-check').prop('checked', this.checked); });
        search.on('submit', function (e) { e.preventDefault(); page = 1; load(); });
        grid.on('change', '.lr-switch', function () {
            var s = $(this);
            post(apiUrl(s.data('controller'), s.data('url')), { id: s.data('id'), status: this.checked }, function (res) { showResult(res); load(); });
        });
        grid.on('click', '.lr-row-post', function () {
            var b = $(this);
            post(apiUrl(b.data('controller'), b.data('url')), search.serialize() + '&id=' + b.data('id') + '&move=' + b.data('move'), function (res) { showResult(res); load(); });
        });
        grid.on('click', '.lr-grid-buttons button', function () {
            // 按钮：打开页面（0，或页面控制器），否则提交选中的 id
            var b = $(this);
            if (b.data('type') === 0 || !/api/i.test(b.data('controller'))) { location.href = pageUrl(b.data('controller'), b.data('url')); return; }
            var ids = selected();
            if (b.hasClass('delete') && !confirm('确定删除选中的信息吗？')) return;
            post(apiUrl(b.data('controller'), b.data('url')), { id: ids }, function (res) { showResult(res); load(); });
        });
        load();
    }

    $(function () {
        $('.lr-grid').each(function () { initGrid($(this)); });
        $('form.lr-form').each(function () { initForm($(this)); });
        renderForm();
    });
})(jQuery);
